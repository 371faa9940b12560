/*
 * A game action that sets the game's current state to the state wrapped by the target controller.
 * The state being left is only recorded; DoAction never reads it.
 */
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class ChangeStateAction : GameAction
    {
        public ChangeStateAction(
            GameController gameController,
            Game game,
            BaseController source,
            StateController? fromStateController,
            StateController toStateController)
            : base(gameController, game, source)
        {
            this.FromStateController = fromStateController;
            this.ToStateController = toStateController;
        }

        public StateController? FromStateController { get; private set; }
        public StateController ToStateController { get; private set; }

        public override void DoAction()
        {
            // The cast assumes the target controller's model is a State.
            this.Game.CurrentState = (State)this.ToStateController.BaseModel;
        }
    }
}
