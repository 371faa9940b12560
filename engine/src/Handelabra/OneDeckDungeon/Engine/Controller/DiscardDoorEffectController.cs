/*
 * Provides a once-per-floor special skill that discards an open door from the door area. It joins
 * the special skill activation list at game start. It can be activated only while choosing a
 * dungeon option, when at least one door is open and no door-discard selection is already pending.
 * With exactly one open door, that door is discarded directly; otherwise the player picks one, and
 * may cancel.
 */
using Handelabra.OneDeckDungeon.Engine.Controller;
using Handelabra.OneDeckDungeon.Engine.Model;
using System.Linq;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class DiscardDoorEffectController : EffectController
    {
        /// <summary>
        /// True while a door-discard selection is pending, which stops a second activation being
        /// stacked on top of it.
        /// </summary>
        private bool IsInEffect
        {
            get
            {
                return IsActivated<SelectCardActivation>(a => a.SelectCardsReason == SelectCardsReason.DiscardingDoor);
            }
        }

        public DiscardDoorEffectController(GameController gameController, Effect effect) : base(gameController, effect)
        {

        }

        public override void StartGame()
        {
            base.StartGame();
            AddToSpecialSkillActivationList();
        }


        public override bool CanBeActivatedNow()
        {
            if (!IsInEffect && !HasSkillBeenUsedThisFloor(OwnerSkillController) && IsCurrentState(StateType.ChooseDungeonOption) && NumberOfOpenDoorsInDoorArea > 0)
            {
                return true;
            }

            return false;
        }

        public override void DoEffect()
        {
            var doors = GameController.OpenDoorsInDoorArea;

            if(doors.Count() == 1)
            {
                DiscardDoorResponse(doors.First());
            }
            else
            {
                ActivateSelectCard(doors, SelectCardsReason.DiscardingDoor, (SelectCardActivation a) => DiscardDoorResponse(a.SelectedCard.ToEncounter()), allowCancel: true);
            }
        }

        private void DiscardDoorResponse(EncounterCardController door)
        {
            MoveCard(door, Discard);
        }
    }
}
