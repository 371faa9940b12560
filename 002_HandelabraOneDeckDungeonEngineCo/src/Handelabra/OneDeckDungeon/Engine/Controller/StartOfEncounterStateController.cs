using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class StartOfEncounterStateController : StateController
    {
        public StartOfEncounterStateController(GameController gameController, State state) : base(gameController, state)
        {
        }

        public override StateController GetNextStateController()
        {
            return FindStateController(StateType.GatherDice);
        }

        public override string ToFriendlyString()
        {
            return "The encounter begins.";
        }
    }
}
