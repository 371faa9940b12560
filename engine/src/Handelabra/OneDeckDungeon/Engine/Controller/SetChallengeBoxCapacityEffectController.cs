/*
 * Lets the owner hero choose one non-multi challenge box of the current challenge, and answers the
 * dice-capacity ask for that box with 2. The choice is kept in a named property. With one
 * candidate it is picked automatically; with several, the owner hero selects; with none, nothing
 * is chosen. CanBeEnabledNow reports whether any candidate exists.
 */
using Handelabra.OneDeckDungeon.Engine.Controller;
using Handelabra.OneDeckDungeon.Engine.Model;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class SetChallengeBoxCapacityEffectController : EffectController
    {
        public ChallengeBoxController ChosenChallengeBox
        {
            get
            {
                return GetPropertyActiveChallengeBoxController("ChosenChallengeBox");
            }
            set
            {
                SetPropertyChallengeBoxController("ChosenChallengeBox", value);
            }
        }

        public SetChallengeBoxCapacityEffectController(GameController gameController, Effect effect) : base(gameController, effect)
        {
            AddToAskList(AskType.ChallengeBoxDiceCapacity);
        }

        public override bool CanBeEnabledNow()
        {
            return GetSelectableChallengeBoxControllers().Count() > 0;
        }

        public override int? AskForChallengeBoxDiceCapacity(ChallengeBoxController box)
        {
            // Only the chosen box gets capacity 2. Every other box, and a null box, gets the base
            // answer.
            if (box != null && ChosenChallengeBox == box)
            {
                return 2;
            }

            return base.AskForChallengeBoxDiceCapacity(box);
        }

        public override void DoEffect()
        {
            IEnumerable<ChallengeBoxController> choices = GetSelectableChallengeBoxControllers();

            if (choices.Count() == 1)
            {
                ChosenChallengeBox = choices.First();
            }
            else if (choices.Count() > 1)
            {
                ActivateSelectChallengeBox(choices, (SelectChallengeBoxActivation a) => ChosenChallengeBox = a.SelectedChallengeBox, SelectChallengeBoxReason.ChangeDiceCapacity, OwnerHeroCardController.ToEnumerable());
            }
        }

        /// <summary>
        /// Excludes multi-boxes from both the enable check and the choice.
        /// </summary>
        private IEnumerable<ChallengeBoxController> GetSelectableChallengeBoxControllers()
        {
            return ActiveChallengeBoxesForCurrentChallenge.Where((ChallengeBoxController cbc) => !cbc.IsMultiBox);
        }
    }
}
