/*
 * Runs the action that makes the uncovered boxes take their toll, then checks whether a boss fight
 * is won. A boss fight goes on to the end of the round; any other fight goes to confirming the
 * next threat.
 */
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// The uncovered boxes take their toll. The boss is beaten once all of its boxes are covered.
    /// </summary>
    public class SufferConsequencesStateController : StateController
    {
        public SufferConsequencesStateController(GameController gameController, State state) : base(gameController, state)
        {
        }

        public override void RunState(bool fromSavedGame)
        {
            this.GameController.DoAction(new SufferConsequencesAction(this.GameController, this.GameController.Game, this));
            // The game-over check keeps a game already ended by the action above from also being
            // declared won. All is true on an empty list, so a boss with no active boxes counts as
            // beaten.
            if (IsCurrentChallengeBoss() && this.ActiveChallengeBoxesForCurrentChallenge.All(b => b.IsFullyCovered) && !this.IsGameOver)
            {
                GameOver(EndingResult.WonGame);
            }
        }

        public override StateController GetNextStateController()
            => FindStateController(IsCurrentChallengeBoss() ? StateType.EndOfRound : StateType.ConfirmNextThreat);
    }
}
