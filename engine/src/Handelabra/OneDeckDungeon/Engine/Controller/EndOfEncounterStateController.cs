/*
 * Ends an encounter. The dice go back and the party leaves the current room, if there is one. If a
 * potion token can be spent while any hero has wounds, each active potion is offered together with
 * a continue. The next state is resist poison in Forest of Shadows mode, and end of turn
 * otherwise.
 */
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// The dice go back to the general supply and the party leaves the room; a wounded party may
    /// use a potion.
    /// </summary>
    public class EndOfEncounterStateController : StateController
    {
        public EndOfEncounterStateController(GameController gameController, State state) : base(gameController, state)
        {
        }

        public override void RunState(bool fromSavedGame)
        {
            ReturnAllEncounterDiceToGeneralSupply();
            if (this.CurrentEncounterCardController != null)
            {
                this.GameController.DoAction(new LeaveRoomAction(this.GameController, this.GameController.Game, this, this.CurrentEncounterCardController));
            }
            if (this.HasPotionTokenToSpend && this.HeroCardControllers.Any(h => h.Wounds > 0))
            {
                foreach (PotionController potion in this.GameController.ActivePotionControllers)
                {
                    this.GameController.Activate(new PotionActivation(this.GameController, this, potion, false));
                }
                // GameController.Continue always waits on a ContinueActivation. The game therefore
                // stays here, with the potion offers open, until the players answer it.
                this.GameController.Activate(new ContinueActivation(this.GameController, this, ContinueReason.PotionUse, a => DeactivateAll(false)));
            }
        }

        public override StateController GetNextStateController() => FindStateController(this.IsForestOfShadowsMode ? StateType.ResistPoison : StateType.EndOfTurn);
    }
}
