/*
 * Wraps one StateType value; Game makes one instance per value and tracks the current one.
 */
namespace Handelabra.OneDeckDungeon.Engine.Model
{
    [System.Serializable]
    public class State : BaseModel
    {
        public State(StateType stateType)
        {
            this.StateType = stateType;
        }

        public StateType StateType { get; private set; }
    }
}
