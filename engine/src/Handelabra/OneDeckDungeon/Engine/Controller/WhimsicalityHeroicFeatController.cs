/*
 * A passive heroic feat that prevents wounds to its owner hero: up to 3 per turn or round with one
 * hero, and 2 otherwise. Outside boss fights, it spends one time for each wound prevented.
 * BeforeAction does the real prevention, counting earlier preventions from this feat's journal
 * entries. The two ask overrides apply the same cap so that damage and time forecasts match. It
 * answers at low effect priority and stays usable in boss fights.
 */
using Handelabra.OneDeckDungeon.Engine.Model;
using System.Linq;
using System;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class WhimsicalityHeroicFeatController : HeroicFeatController
    {
        public override bool IsUsableInBossFight
        {
            get
            {
                return true;
            }
        }

        public int AmountOfWoundsToPrevent
        {
            get
            {
                if(NumberOfHeroes == 1)
                {
                    return 3;
                }

                return 2;
            }
        }

        public override EffectPriority EffectPriority
        {
            get
            {
                return Engine.EffectPriority.Low;
            }
        }

        public WhimsicalityHeroicFeatController(GameController gameController, HeroicFeat heroicFeat) : base(gameController, heroicFeat)
        {
            StartWatchingActions();

            AddToAskList(AskType.AmountOfDamageAdjustments);
            AddToAskList(AskType.AmountOfTimeAdjustments);
        }

        public override bool CanBeActivatedNow()
        {
            return false;
        }

        public override void BeforeAction(GameAction action)
        {
            if (IsTakeDamageAction(action, (TakeDamageAction a) => a.HeroTakingDamage == OwnerHeroCardController))
            {
                TakeDamageAction tda = action as TakeDamageAction;

                // Sums this feat's earlier preventions in the current turn or round, so the cap is
                // shared across every hit. Example: solo cap 3 with 2 already prevented means a
                // 4-damage hit has 1 wound prevented.
                int amountPrevented = GameController.FindJournalEntriesThisTurnOrRound<PreventWoundsJournalEntry>((PreventWoundsJournalEntry e) => e.Source == BaseModel).Select((PreventWoundsJournalEntry e) => e.NumberOfWoundsPrevented).Sum();

                if (amountPrevented < AmountOfWoundsToPrevent)
                {
                    int amountAbleToPrevent = AmountOfWoundsToPrevent - amountPrevented;

                    int preventAmount = Math.Min(tda.AmountOfDamage, amountAbleToPrevent);

                    PreventWounds(tda, preventAmount);

                    // Boss fights skip the time cost.
                    if (!IsCurrentChallengeBoss())
                    {
                        SpendTime(preventAmount, SpendTimeReason.Effect);
                    }
                }
            }
        }

        public int GetAmountOfDamagePreventedThisTurnOrRound()
        {
            return GameController.FindJournalEntriesThisTurnOrRound<PreventWoundsJournalEntry>((PreventWoundsJournalEntry e) => e.Source == BaseModel).Select((PreventWoundsJournalEntry e) => e.NumberOfWoundsPrevented).Sum();
        }

        /// <summary>
        /// Returns a negative adjustment, using the remaining capacity clamped at zero. With two
        /// heroes who split damage equally, only the owner's rounded-up half counts. Example: 5
        /// incoming becomes 3, and with 2 prevention left the answer is -2.
        /// </summary>
        public override int? AskForAmountOfDamageAdjustments(int amountOfIncomingDamage, int amountOfIncomingTime, int amountOfIncomingPoison, int originalIncomingDamage, int originalIncomingTime, int originalIncomingPoison, ref bool isAssumption)
        {
            int amountPrevented = GetAmountOfDamagePreventedThisTurnOrRound();

            int amountCanBePrevented = Math.Max(0, AmountOfWoundsToPrevent - amountPrevented);

            if(NumberOfHeroes == 2 && GameController.ShouldSplitDamageEqually())
            {
                amountOfIncomingDamage = (amountOfIncomingDamage + 1) / 2;
            }

            return -Math.Min(amountOfIncomingDamage, amountCanBePrevented);
        }

        /// <summary>
        /// Turns the damage answer into a matching positive time cost, since each prevented wound
        /// costs one time. Example: a damage answer of -2 gives +2 time. In boss fights it returns
        /// null.
        /// </summary>
        public override int? AskForAmountOfTimeAdjustments(int amountOfIncomingDamage, int amountOfIncomingTime, int amountOfIncomingPoison, int originalIncomingDamage, int originalIncomingTime, int originalIncomingPoison, ref bool isAssumption)
        {
            if(!IsCurrentChallengeBoss())
            {
                int? damageValue = AskForAmountOfDamageAdjustments(amountOfIncomingDamage, amountOfIncomingTime, amountOfIncomingPoison, originalIncomingDamage, originalIncomingTime, originalIncomingPoison, ref isAssumption);

                if (damageValue == null)
                {
                    return null;
                }

                return -damageValue;
            }

            return null;
        }
    }
}
