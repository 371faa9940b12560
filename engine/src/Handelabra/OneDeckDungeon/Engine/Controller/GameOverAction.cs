/*
 * Records the ending passed in at construction on the game model, by copying it into
 * Game.GameOverEndingResult when the action is performed.
 */
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class GameOverAction : GameAction
    {
        public GameOverAction(GameController gameController, Game game, BaseController source, EndingResult endingResult) : base(gameController, game, source)
        {
            this.EndingResult = endingResult;
        }

        public EndingResult EndingResult { get; private set; }

        public override void DoAction()
        {
            this.Game.GameOverEndingResult = this.EndingResult;
        }
    }
}
