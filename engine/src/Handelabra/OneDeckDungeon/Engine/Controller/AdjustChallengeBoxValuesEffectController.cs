/*
 * Applies a flat adjustment to challenge box values while switched on, optionally limited to armor
 * boxes, to multi-boxes, or to boxes that are both. The constructor starts watching actions and
 * registers for the value-adjustment ask. DoEffect switches the adjustment on and at once applies
 * it to the current challenge's active boxes. AfterAction switches it off when the game leaves the
 * end-of-encounter or end-of-round state. The on/off flag is kept in a named bool property, not in
 * a field.
 */
using Handelabra.OneDeckDungeon.Engine.Controller;
using Handelabra.OneDeckDungeon.Engine.Model;
using System.Collections.Generic;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class AdjustChallengeBoxValuesEffectController : EffectController
    {
        public int Adjustment { get; private set; }

        public bool IsAdjustmentInEffect
        {
            get
            {
                return GetPropertyBool("IsAdjustmentInEffect").Value;
            }
            set
            {
                SetPropertyBool("IsAdjustmentInEffect", value);
            }
        }

        public bool IfArmorBox { get; private set; }

        public bool IfMultiBox { get; private set; }

        public AdjustChallengeBoxValuesEffectController(GameController gameController, Effect effect, int adjustment, bool ifArmorBox, bool ifMultiBox) : base(gameController, effect)
        {
            Adjustment = adjustment;

            StartWatchingActions();

            AddToAskList(AskType.ChallengeBoxValueIsAdjusted);

            IfArmorBox = ifArmorBox;
            IfMultiBox = ifMultiBox;
        }

        public override void DoEffect()
        {
            IsAdjustmentInEffect = true;

            AdjustChallengeBoxValues();
        }

        public override void AfterAction(GameAction action)
        {
            // Leaving either state switches the adjustment off. The null check covers change-state
            // actions that have no previous state.
            if (IsChangeStateAction(action, (ChangeStateAction a) => a.FromStateController != null && (a.FromStateController.IsStateType(StateType.EndOfEncounter) || a.FromStateController.IsStateType(StateType.EndOfRound))))
            {
                IsAdjustmentInEffect = false;
            }
        }

        /// <summary>
        /// The filters combine with AND. With both flags set, a box must be both armor and a
        /// multi-box; with neither set, every box qualifies. Example: Adjustment -1 and IfArmorBox
        /// true means a non-armor box gets the base answer, not -1. The base answer is also used
        /// whenever the adjustment is switched off.
        /// </summary>
        public override int? AskForChallengeBoxValueAdjustments(ChallengeBoxController box)
        {
            if (IsAdjustmentInEffect)
            {
                bool criteriaMet = true;

                if (IfArmorBox)
                {
                    criteriaMet &= box.IsArmor;
                }

                if (IfMultiBox)
                {
                    criteriaMet &= box.IsMultiBox;
                }

                if (criteriaMet)
                {
                    return Adjustment;
                }
            }

            return base.AskForChallengeBoxValueAdjustments(box);
        }

        /// <summary>
        /// Records each qualifying box with its current value before changing any box, so every
        /// adjustment starts from the value read before the pass.
        /// </summary>
        private void AdjustChallengeBoxValues()
        {
            IEnumerable<ChallengeBoxController> boxes = ActiveChallengeBoxesForCurrentChallenge;

            Dictionary<ChallengeBoxController, int?> baseValues = new Dictionary<ChallengeBoxController, int?>();

            //Put all boxes and their starting values in a dictionary before adjusting the values
            foreach (ChallengeBoxController box in boxes)
            {
                // Uses this controller's own ask answer as the filter, so only the boxes it would
                // adjust are recorded.
                if (AskForChallengeBoxValueAdjustments(box) != null) //If adjusting
                {
                    baseValues.Add(box, box.BoxValue);
                }
            }

            foreach (ChallengeBoxController box in baseValues.Keys)
            {
                AdjustChallengeBoxValue(box, baseValues[box], Adjustment);
            }
        }
    }
}
