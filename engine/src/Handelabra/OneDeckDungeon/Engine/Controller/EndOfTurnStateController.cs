/*
 * Ends a turn by advancing the game's turn number, which FindJournalEntriesThisTurnOrRound
 * compares against, then always hands on to choosing a dungeon option.
 */
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class EndOfTurnStateController : StateController
    {
        public EndOfTurnStateController(GameController gameController, State state) : base(gameController, state)
        {
        }

        public override void RunState(bool fromSavedGame)
        {
            this.GameController.Game.TurnNumber++;
        }

        public override StateController GetNextStateController()
        {
            return FindStateController(StateType.ChooseDungeonOption);
        }
    }
}
