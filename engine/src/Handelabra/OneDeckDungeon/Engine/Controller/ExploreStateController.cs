/*
 * Runs the explore step of a turn by calling Explore on a fresh entry, then moves on to the
 * poison-resist state in Forest of Shadows mode or to end of turn otherwise.
 */
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class ExploreStateController : StateController
    {
        public ExploreStateController(GameController gameController, State state) : base(gameController, state)
        {
        }

        public override void RunState(bool fromSavedGame)
        {
            // Explore runs only on a fresh entry; resuming from a saved game skips it.
            if (!fromSavedGame)
            {
                Explore();
            }
        }

        public override StateController GetNextStateController()
        {
            // The poison-resist state comes before end of turn only in this mode.
            if (IsForestOfShadowsMode)
            {
                return FindStateController(StateType.ResistPoison);
            }
            else
            {
                return FindStateController(StateType.EndOfTurn);
            }
        }

        public override string ToFriendlyString()
        {
            return "The party explores the dungeon...";
        }
    }
}
