using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// A boss round ends: the dice left in the pools go back; those on the boss stay.
    /// </summary>
    public class EndOfRoundStateController : StateController
    {
        public EndOfRoundStateController(GameController gameController, State state) : base(gameController, state)
        {
        }

        public override void RunState(bool fromSavedGame)
        {
            this.GameController.Game.TurnNumber++;
            DiscardDice(this.GameController.DiceInDicePools.ToList());
        }

        public override StateController GetNextStateController() => FindStateController(this.IsForestOfShadowsMode ? StateType.ResistPoison : StateType.GatherDice);
    }
}
