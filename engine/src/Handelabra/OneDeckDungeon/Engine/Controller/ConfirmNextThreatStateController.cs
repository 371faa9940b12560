using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// The party has survived the foe or peril; its loot follows.
    /// </summary>
    public class ConfirmNextThreatStateController : StateController
    {
        public ConfirmNextThreatStateController(GameController gameController, State state) : base(gameController, state)
        {
        }

        public override StateController GetNextStateController() => FindStateController(StateType.Loot);
    }
}
