using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// After descending to a floor without the boss, the turn ends.
    /// </summary>
    public class DefaultStateController : StateController
    {
        public DefaultStateController(GameController gameController, State state) : base(gameController, state)
        {
        }

        public override StateController GetNextStateController() => FindStateController(StateType.EndOfTurn);
    }
}
