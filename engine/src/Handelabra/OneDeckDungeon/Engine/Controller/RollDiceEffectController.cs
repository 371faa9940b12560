/*
 * Rolls dice from the general supply into a hero's dice pool as an effect, usable only in the
 * UseSkillsPlaceDice state. DoEffect picks the hero (the owner, the only hero, or a player
 * choice), then StartRollingDice branches. A fixed quantity goes to FinishRollingDice, which takes
 * one supply die per listed type, asks for discards when the supply is short, and keeps only
 * Heroic or peril-type dice during a peril. A Dynamic quantity takes its value from the paid Magic
 * dice; dice are then chosen one at a time through GenerateSelectEffectActivations and
 * MoveDieAndRollIfFinished, and rolled after the last one. Dice saved per hero in properties let
 * DoEffect(FlowInfo) roll the right group when the roll flow comes back.
 */
using System.Collections.Generic;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{

    public class RollDiceEffectController : EffectController
    {
        /// <summary>
        /// Appended to a hero's Identifier to key both that hero's saved dice and the flag saying
        /// dice were saved.
        /// </summary>
        private const string HeroDiceKey = "HeroDice";

        public IEnumerable<DieType> DieTypesToRoll { get; private set; }

        public Quantity QuantityOfDice { get; private set; }

        public RollDiceEffectController(GameController gameController, Effect effect, IEnumerable<DieType> dieTypesToRoll, Quantity quantityOfDice, Beneficiary beneficiary) : base(gameController, effect)
        {
            this.DieTypesToRoll = dieTypesToRoll;
            this.QuantityOfDice = quantityOfDice;
            this.Beneficiary = beneficiary;

            // With no quantity given, the count of die types is used: [Strength, Agility] becomes
            // Exactly 2, with both bounds set to 2.
            if (QuantityOfDice == null)
            {
                // if neither min nor max number of dice has been specified, we'll roll the number of dice we are given.
                var numberOfDieTypes = DieTypesToRoll.Count();
                QuantityOfDice = new Quantity(NumberType.Exactly, numberOfDieTypes, numberOfDieTypes);
            }

            // Only a warning is logged; construction goes on.
            if (DieTypesToRoll == null || DieTypesToRoll.Count() < 1)
            {
                Log.Warning($"RollDiceEffectController has no DieTypes to roll: {Identifier}");
            }
        }
        public override bool CanBeActivatedNow()
        {
            return IsCurrentState(StateType.UseSkillsPlaceDice);
        }

        public override void DoEffect()
        {
            // With no owning hero and several heroes, rolling continues from the selection
            // callback, and the null check below skips the direct call.
            var hero = OwnerHeroCardController;
            if (hero == null)
            {
                if (NumberOfHeroes == 1)
                {
                    hero = OnePlayerHero;
                }
                else
                {
                    ActivateSelectCard(
                        HeroCardControllersAsCardControllers,
                        SelectCardsReason.HeroToRollDice,
                        a =>
                        {
                            StartRollingDice(a.SelectedCard.ToHero());
                        }
                    );
                }
            }

            if (hero != null)
            {
                StartRollingDice(hero);
            }
        }

        protected void StartRollingDice(HeroCardController hero)
        {
            // Only paid Magic dice that have a type and a value count: Magic 3 and Magic 2 give 5,
            // which is passed to GiveDynamicValue. The number of choices offered afterwards comes
            // from MaximumNumber. If there are no die types or the maximum is not above 0, nothing
            // is rolled.
            if (QuantityOfDice != null && QuantityOfDice.NumberType == NumberType.Dynamic)
            {
                //Let's look at the paid dice, and see if any of them are magic dice. If so, let's sum their values
                var paymentDynamicValue = this.PaymentDice.Where(dc => dc.DieType != null && dc.DieValue != null && dc.DieType == DieType.Magic).Select(dc => dc.DieValue!.Value).Sum();
                QuantityOfDice.GiveDynamicValue(paymentDynamicValue);
                if (DieTypesToRoll.Count() > 0 && QuantityOfDice.MaximumNumber.HasValueGreaterThan(0))
                {
                    int numberOfDiceToRoll = QuantityOfDice.MaximumNumber!.Value;
                    // Die indices run from 1 up to numberOfDiceToRoll; each step asks for one die.
                    GenerateSelectEffectActivations(1, numberOfDiceToRoll);
                }
            }
            else
            {
                FinishRollingDice(hero);
            }
        }

        private void GenerateSelectEffectActivations(int currentDieIndex, int numberOfDiceToRoll)
        {
            // The owner is kept as the fixed hero unless Beneficiary is SelfOrPartner; a null hero
            // here makes the partner options appear.
            var hero = OwnerHeroCardController;
            if (this.Beneficiary == Beneficiary.SelfOrPartner)
            {
                hero = null;
            }

            List<EffectChoice> effectChoices = new List<EffectChoice>();

            var self = OwnerHeroCardController;
            // Options depend on whether FindAvailableDice finds any Strength or Agility dice; the
            // partner options reuse the same two checks.
            var selfHasStrength = FindAvailableDice(die => die.IsStrength()).Count() > 0;
            var selfHasAgility = FindAvailableDice(die => die.IsAgility()).Count() > 0;

            HeroCardController partner = FindPartner(OwnerHeroCardController);

            // Numbers the options in the order they are added.
            int choiceIndex = 0;
            if (selfHasStrength)
            {
                effectChoices.Add(new EffectChoice("{RollStrength}", () => MoveDieAndRollIfFinished(DieType.Strength, self, currentDieIndex, numberOfDiceToRoll), choiceIndex++));
            }
            if (selfHasAgility)
            {
                effectChoices.Add(new EffectChoice("{RollAgility}", () => MoveDieAndRollIfFinished(DieType.Agility, self, currentDieIndex, numberOfDiceToRoll), choiceIndex++));
            }

            if (hero == null)
            {
                // asking partner
                if (selfHasStrength)
                {
                    effectChoices.Add(new EffectChoice("{PartnerRollStrength}", () => MoveDieAndRollIfFinished(DieType.Strength, partner, currentDieIndex, numberOfDiceToRoll), choiceIndex++));
                }
                if (selfHasAgility)
                {
                    effectChoices.Add(new EffectChoice("{PartnerRollAgility}", () => MoveDieAndRollIfFinished(DieType.Agility, partner, currentDieIndex, numberOfDiceToRoll), choiceIndex++));
                }
            }

            if (effectChoices.Count() > 0)
            {
                // A single option with a fixed hero is applied without asking. That option can
                // only be a self option, so its type is Strength if available, otherwise Agility.
                if (effectChoices.Count() == 1 && hero is not null)
                {
                    DieType dieType = selfHasStrength ? DieType.Strength : DieType.Agility;
                    MoveDieAndRollIfFinished(dieType, hero, currentDieIndex, numberOfDiceToRoll);
                }
                else
                {
                    ActivateSelectEffect(this, effectChoices, OnePlayerHero.ToEnumerable());
                }
            }
        }

        /// <summary>
        /// Finds a supply die of the chosen type, allowing a discard when none is free, and
        /// continues with that die in the callback.
        /// </summary>
        private void MoveDieAndRollIfFinished(DieType dieType, HeroCardController hero, int currentDieIndex, int numberOfDiceToRoll)
        {
            FindDieInGeneralSupplyAllowDiscardIfNotFound(
                dieType,
                d =>
                {
                    MoveDieAndRollIfFinished(d, hero, currentDieIndex, numberOfDiceToRoll);
                });
        }

        protected void MoveDieAndRollIfFinished(Die die, HeroCardController? hero, int currentDieIndex, int numberOfDiceToRoll)
        {
            if (hero == null)
            {
                Log.Warning("RollDiceEffectController.MoveDieAndRollIfFinished() was called but the beneficiary hero was null. Assuming it is the skill user.");
                hero = OwnerHeroCardController!;
            }
            MoveDice(new[] { die }, hero.DicePool, MoveDieReason.Effect);
            // Each chosen die is moved at once; only after the last one are dice rolled. For
            // example, with 3 dice, calls 1 and 2 ask for the next choice and call 3 rolls. Any
            // die in a hero's pool with no current value is rolled, not only the ones just moved.
            if (currentDieIndex == numberOfDiceToRoll)
            {
                foreach (var h in HeroCardControllers)
                {
                    var dice = h.DicePool.Dice.Where(d => !d.HasCurrentValue);
                    if (dice.Count() > 0)
                    {
                        SaveHeroDice(h, dice);  // this will be loaded again in DoEffect(FlowInfo)
                        ActivateRollDice(dice, RollDiceReason.Effect, h);
                    }
                }
            }
            else if (currentDieIndex < numberOfDiceToRoll)
            {
                GenerateSelectEffectActivations(currentDieIndex + 1, numberOfDiceToRoll);
            }
        }

        public override void AfterRollDiceAction(RollDiceAction action)
        {
            // Records the dice this roll covered as the effect's dice.
            EffectDice = action.DiceBeingRolled;
        }

        private void FinishRollingDice(HeroCardController hero)
        {
            var diceToRoll = new List<Die>();
            // Continues when there is no maximum or it is above 0; otherwise only a warning is
            // logged.
            if (!QuantityOfDice.MaximumNumber.HasValue || QuantityOfDice.MaximumNumber.HasValueGreaterThan(0))
            {
                // One supply die per listed type is taken only for an Exactly quantity whose
                // maximum equals the type count. Excluding dice already picked lets two entries of
                // the same type claim two different dice. For other quantities diceToRoll stays
                // empty, so the shortfall branch below follows whenever types are listed.
                if (QuantityOfDice.IsExactly && QuantityOfDice.MaximumNumber.HasValueEqualTo(DieTypesToRoll.Count()))
                {
                    foreach (var dieType in DieTypesToRoll)
                    {
                        var supplyDie = GeneralSupply.FindDieAtLocation(d => !diceToRoll.Contains(d) && d.IsDieType(dieType));
                        if (supplyDie != null)
                        {
                            diceToRoll.Add(supplyDie); 
                        }
                    }
                }

                if (diceToRoll.Count() < DieTypesToRoll.Count())
                {
                    //there aren't enough dice currently available - so they need to discard something
                    var discardableDice = FindDiscardableDice(d => DieTypesToRoll.Any(dt => d.IsDieType(dt)));
                    // Example: types [Strength, Strength, Agility], where one Strength and one
                    // Agility die are found, give 3 - 2 = 1 die to discard. It is chosen from dice
                    // matching any listed type, and rolling resumes in DiscardAndRollDice.
                    int numberToDiscard = DieTypesToRoll.Count() - diceToRoll.Count();
                    DiscardDieThenDoAction(discardableDice, a => DiscardAndRollDice(hero, a.SelectedDice, diceToRoll), 0, numberToDiscard);
                    // none of the following rolling will be performed
                }
                else
                {
                    if (IsCurrentChallengePeril())
                    {
                        var perilDieType = CurrentPerilOptionDieType;
                        if (perilDieType is not null)
                        {
                            // During a peril only Heroic dice and dice of the current peril
                            // option's type are kept. Strength and Heroic dice against an Agility
                            // peril leave just the Heroic die; if nothing is left, nothing is
                            // rolled.
                            diceToRoll = diceToRoll.Where(d => d.DieType == DieType.Heroic || d.DieType == perilDieType).ToList();
                        }
                    }

                    if (diceToRoll.Count() > 0)
                    {
                        MoveAndRollDice(diceToRoll, RollDiceReason.Effect, hero.DicePool, hero);
                    }

                }
            }
            else
            {
                Log.Warning("RollDiceEffectController's QuantityOfDice.MaximumNumber is less than or equal to 0, so no dice are rolled.");
            }
        }
        protected void DiscardAndRollDice(HeroCardController hero, IEnumerable<Die> discardTheseFirst, IEnumerable<Die> alreadyAvailable)
        {
            // The selected dice are discarded first, then moved and rolled together with the dice
            // already found.
            DiscardDice(discardTheseFirst);
            // Union removes duplicates, so a die that is both discarded and already found is
            // rolled once. During a peril the same dice are dropped as in FinishRollingDice.
            var finalDice = discardTheseFirst.Union(alreadyAvailable);
            var perilDieType = IsCurrentChallengePeril() ? CurrentPerilOptionDieType : null;
            if (perilDieType is not null)
            {
                finalDice = finalDice.Where(d => d.DieType == DieType.Heroic || d.DieType == perilDieType);
            }
            MoveAndRollDice(finalDice, RollDiceReason.Effect, hero.DicePool, hero);
        }

        public override void DoEffect(FlowInfo flowInfo)
        {
            // Acts only on a roll flow started by this effect. For each hero with saved dice, the
            // flow is rolled as it is when the saved dice ContainsOnly the flow's dice; otherwise
            // the saved group is rolled through a new activation. A hero without saved dice lets
            // the flow roll unchanged.
            if (flowInfo.IsRollDice && flowInfo.Source == Effect)
            {
                foreach (var hero in HeroCardControllers)
                {
                    var dice = LoadHeroDice(hero);
                    if (dice != null)
                    {
                        if (dice.ContainsOnly(flowInfo.Dice))
                        {
                            // the same group of dice to roll -> roll
                            this.GameController.RollDice(flowInfo);
                        }
                        else
                        {
                            // not the same dice group -> roll the saved dice
                            ActivateRollDice(dice, RollDiceReason.Effect, hero);
                        }
                    }
                    else
                    {
                        // no saved dice -> roll normally
                        this.GameController.RollDice(flowInfo);
                    }
                }
            }
        }

        public override bool IsEffectLimitedByPeril()
        {
            if (IsCurrentChallengePeril())
            {
                var perilDieType = CurrentPerilOptionDieType;
                // Limited when a peril type is set and any listed type is neither Heroic nor that
                // type. [Heroic, Strength] against an Agility peril is limited; [Heroic, Agility]
                // is not, and falls through to the base check.
                if (perilDieType is not null && DieTypesToRoll.Any(dt => dt != DieType.Heroic && dt != perilDieType))
                {
                    // if ANY of the dice to roll are NOT Heroic or Peril
                    return true;
                }
            }
            return base.IsEffectLimitedByPeril();
        }


        private void DiscardAndUpdateEffectDice(SelectDiceActivation activation)
        {
            DiscardDice(activation.SelectedDice);
            if (EffectDice != null)
            {
                EffectDice = EffectDice.Where(d => !activation.SelectedDice.Contains(d));
            }
        }
        private void SaveHeroDice(HeroCardController hero, IEnumerable<Die>? dice)
        {
            // The flag is stored next to the dice so LoadHeroDice can tell saved dice from none; a
            // null list stores false.
            bool hasDice = dice != null;
            SetPropertyBool(hero.Identifier + HeroDiceKey, hasDice);
            SetPropertyDice(hero.Identifier + HeroDiceKey, dice);
        }

        private IEnumerable<Die>? LoadHeroDice(HeroCardController hero)
        {
            // A missing flag defaults to false and gives null.
            if (GetPropertyBool(hero.Identifier + HeroDiceKey, false) == true)
            {
                return GetPropertyDice(hero.Identifier + HeroDiceKey);
            }
            else
            {
                return null;
            }
        }

    }
}
