/*
 * Subclasses must name a successor and may override RunState and LeaveState, whose defaults do
 * nothing. RunState is told whether the game is resuming from a save.
 */
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// One state of the game: what happens on entering it, and which state follows.
    /// </summary>
    public abstract class StateController : BaseController
    {
        public StateController(GameController gameController, State state) : base(gameController)
        {
            this.State = state;
        }

        /// <summary>
        /// Protected, so other code reads the state's kind through StateType rather than through
        /// the model.
        /// </summary>
        protected State State { get; private set; }
        public override BaseModel BaseModel => this.State;
        public StateType StateType => this.State.StateType;

        public bool IsStateType(StateType stateType) => this.StateType == stateType;

        public virtual void RunState(bool fromSavedGame)
        {
        }

        public abstract StateController GetNextStateController();

        public virtual void LeaveState()
        {
        }

        /// <summary>
        /// Defaults to the enum name, for example GatherDice.
        /// </summary>
        public virtual string ToFriendlyString() => this.StateType.ToString();
    }
}
