/*
 * Heals wounds on a hero as a game effect, either when its conditions hold or when a game action
 * matches them. DoEffect first checks ShouldHealNow, then gets a hero from
 * DetermineWhoCanBeHealed. It either heals that hero and runs the child effect, or asks the player
 * to select a hero. AfterAction sets _conditionAlreadyMet and folds the triggering action's
 * responses into one callback, which goes to the private DoEffect and on to HealDamage; the flag
 * is cleared when healing starts. AskForAmountOfDamageHealed reports the expected heal, including
 * a per-potion-token bonus for use-potion conditions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class HealDamageEffectController : EffectController
    {
        /// <summary>
        /// Set by AfterAction when a triggering action matched the condition, so ShouldHealNow is
        /// true even if IsConditionMet is not; the private DoEffect clears it as soon as it starts
        /// healing.
        /// </summary>
        private bool _conditionAlreadyMet;

        public override HeroCardController AutomaticBeneficiaryHero
        {
            get
            {
                // With one hero that hero is returned. Otherwise the result is the only hero with
                // Wounds above 0, or null if none or several are wounded. For example, two heroes
                // with 0 and 2 wounds give the second; 1 and 2 give null. Poison tokens are not
                // counted here.
                if (NumberOfHeroes == 1)
                {
                    return OnePlayerHero;
                }

                var hurtHeroes = HeroCardControllers.Where(hcc => hcc.Wounds > 0);
                if (hurtHeroes.Count() == 1)
                {
                    return hurtHeroes.First();
                }

                return null;
            }
        }

        public int AmountOfHealing { get; private set; }

        public override string ShortBody
        {
            get
            {
                // The child effect's text is shown only while this heal is not yet due and a child
                // exists.
                if (ShouldHealNow() || ChildEffectController == null)
                {
                    return base.ShortBody;
                }
                else
                {
                    return ChildEffectController.ShortBody;
                }
            }
        }

        public HealDamageEffectController(GameController gameController, Effect effect, int amountOfHealing, IEnumerable<Condition>? conditions) : base(gameController, effect, conditions)
        {
            AmountOfHealing = amountOfHealing;

            AddToAskList(AskType.AmountOfDamageHealed);
        }

        public override bool CanBeActivatedNow()
        {
            // Any wound on any hero makes the sum positive. In Forest of Shadows mode poison
            // tokens count too, so a hero with 0 wounds and 1 poison token still allows
            // activation.
            bool isSomeoneWounded = HeroCardControllers.Select(hcc => hcc.Wounds).Sum() > 0;
            if (IsForestOfShadowsMode)
            {
                isSomeoneWounded |= HeroCardControllers.Select(hcc => hcc.NumberOfPoisonTokens).Sum() > 0;
            }
            return isSomeoneWounded;
        }

        public override bool CanBeEnabledNow()
        {
            // Assumes CardChoices is non-null on any active SelectCardActivation; one whose
            // choices include a hero disables this effect.
            if (IsActivated<SelectCardActivation>(a => a.CardChoices!.Any(cc => cc.IsHero)))
            {
                return false;
            }

            return true;
        }

        private void DoEffect(Action<GameAction>? response)
        {
            if (ShouldHealNow())
            {
                // Cleared before healing so a later call must meet the condition again rather than
                // reuse an earlier trigger.
                _conditionAlreadyMet = false;

                HeroCardController? hero = DetermineWhoCanBeHealed();

                UsePotionAction? usePotionAction = SourceUsePotionAction; // this is null if the actions are not performed by a potion
                bool poisonIsUsableHealing = false;
                // Poison counts as usable healing in this mode unless the heal comes from a potion
                // being used automatically.
                if (IsForestOfShadowsMode)
                {
                    if (usePotionAction is null
                        || !usePotionAction.IsBeingUsedAutomatically)
                    {
                        poisonIsUsableHealing = true;
                    }
                }

                // When no hero is determined, the heal and the response run from the selection
                // callback, and DoChildEffectIfApplicable is not called on this path.
                if (hero == null)
                {
                    //the player will select a hero
                    ActivateSelectCard(
                        HeroCardControllersAsCardControllers,
                        SelectCardsReason.HeroToHeal,
                        a =>
                        {
                            HealDamage(a.SelectedCard.ToHero(), AmountOfHealing, response, poisonIsUsableHealing);
                        }
                        );
                }
                else
                {
                    // Heal the hero, then do the child effect
                    HealDamage(hero, AmountOfHealing, response, poisonIsUsableHealing);
                    
                    DoChildEffectIfApplicable();
                }
            }
        }

        public override void DoEffect()
        {
            // Public entry point; it carries no responses, unlike the path started from
            // AfterAction.
            DoEffect(null);
        }

        private HeroCardController? DetermineWhoCanBeHealed()
        {
            // Preference order: BeneficiaryHero, then the only hero in a one-hero game, then the
            // hero owning the effect's card, then the single wounded hero. Null leaves the choice
            // to the player.
            var hero = BeneficiaryHero;

            if (hero == null)
            {
                if (NumberOfHeroes == 1)
                {
                    //if there is only one hero in the game then it must be healed
                    hero = OnePlayerHero;
                }
                else if (OwnerHeroCardController is not null)
                {
                    //if the Effect is on a card controlled by a hero then this will be an availble choice even if they are not eligble for healing
                    hero = OwnerHeroCardController;
                }
                else
                {
                    //if the effect controller can chose between hero targets, but there is only one hero who can be healed, then automatically heal that hero
                    var hurtHeroes = HeroCardControllers.Where(hcc => hcc.Wounds > 0);
                    if (hurtHeroes.Count() == 1)
                    {
                        hero = hurtHeroes.First();
                    }
                    else
                    {
                        // the player will select a hero in DoEffect()
                        return null;
                    }
                }
            }
            return hero;
        }

        private bool ShouldHealNow()
        {
            // True when an earlier triggering action already matched, or when the conditions hold
            // now.
            return _conditionAlreadyMet || IsConditionMet();
        }

        public override void AfterAction(GameAction action)
        {
            if (DoesGameActionMeetCondition(action, ActionTiming.After, out _))
            {

                //let's not have PotionController start another usePotionAction when it is already doing one
                bool usingAdditionalPotion = true;
                // Only a UsePotionAction whose PotionBeingUsed is this controller's own potion is
                // excluded; any other matching action starts the heal.
                if (OwnerPotionController is not null
                    && action is UsePotionAction
                    && (action as UsePotionAction)!.PotionBeingUsed == OwnerPotionController)
                {
                    usingAdditionalPotion = false;
                }

                if (usingAdditionalPotion)
                {
                    _conditionAlreadyMet = true;

                    // The responses are taken off the triggering action and rerun through the
                    // combined callback, so they fire from the heal rather than from the action. A
                    // null list gives a callback that does nothing.
                    var responses = action.RemoveAllResponses();
                    Action<GameAction> response = (a) =>
                    {
                        if (responses is not null)
                        {
                            foreach (var r in responses)
                            {
                                r.Invoke(a);
                            }
                        }
                    };
                    DoEffect(response);
                }
            }
        }

        public override int? AskForAmountOfDamageHealed()
        {
            int? healedValue = null;

            if (ShouldHealNow())
            {
                healedValue = AmountOfHealing;
            }

            // Unless the policy is ParentOrChild, a use-potion condition adds AmountOfHealing for
            // each potion token. For example, heal 2 with 3 tokens gives 2 + 6 = 8 when the heal
            // is due, and 0 + 6 = 6 when it is not. If neither part applies, the result is null.
            if (ChildEffectPolicy != ChildEffectPolicy.ParentOrChild)
            {
                if (NumberOfPotionTokens > 0 && Conditions is not null)
                {
                    if (Conditions.Any(c => c.ConditionType == ConditionType.UsePotion))
                    {
                        // some hero will get healed for this value plus potion tokens
                        if (!healedValue.HasValue)
                        {
                            healedValue = 0;
                        }
                        healedValue += AmountOfHealing * NumberOfPotionTokens;
                    }
                }
            }

            return healedValue;
        }

        public override string ToString()
        {
            return $"[HealDamageEffectController: AutomaticBeneficiaryHero={AutomaticBeneficiaryHero}, AmountOfHealing={AmountOfHealing}, ShortBody={ShortBody}]";
        }
    }
}
