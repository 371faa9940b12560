/*
 * Models the game phase just before an encounter: running it does nothing, and it always passes
 * control to the controller found for the start-of-encounter state.
 */
using Handelabra.OneDeckDungeon.Engine.Model;
using Handelabra.OneDeckDungeon.Engine;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class BeforeEncounterStateController : StateController
    {
        public BeforeEncounterStateController(GameController gameController, State state) : base(gameController, state)
        {
            
        }

        /// <summary>
        /// The body is empty, so resuming from a saved game and a fresh run behave the same in this
        /// phase.
        /// </summary>
        public override void RunState(bool fromSavedGame)
        {
        }

        public override StateController GetNextStateController()
        {
            return FindStateController(StateType.StartOfEncounter);
        }

        public override string ToFriendlyString()
        {
            return "Any \"before an encounter\" effects occur now.";
        }

    }
}
