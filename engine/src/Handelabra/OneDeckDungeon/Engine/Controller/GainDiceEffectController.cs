/*
 * Gives a hero, or that hero's partner when the beneficiary is the partner, dice described by a
 * set of die combos, and decides when that gain may happen. DoEffect first fills in values taken
 * from payment dice or wounds. It then either gains every combo or, for a gain of exactly one,
 * gathers the options and gains the lone one or offers a choice. A choice leads back into
 * DoEffect(int), which indexes the list the last DoEffect call built, so the two must run in that
 * order. The activation, enable and peril checks gate the effect on armor boxes and on the current
 * peril's die type.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class GainDiceEffectController : EffectController
    {
        #region CONSTRUCTORS
        /// <summary>
        /// A null quantity becomes an All quantity, so a caller that gives none gains every combo
        /// in DoEffect. The combos are kept by reference, and DoEffect later sets values on those
        /// same objects.
        /// </summary>
        public GainDiceEffectController(GameController gameController, Effect effect, IEnumerable<DieCombo> dieCombosToGain, bool mustCoverArmorBox, Quantity quantity, Beneficiary beneficiary) : base(gameController, effect, null)
        {
            this._dieCombosToGain = dieCombosToGain;
            this.MustCoverArmorBox = mustCoverArmorBox;
            this.Quantity = quantity;
            this.Beneficiary = beneficiary;

            if (this.Quantity == null)
            {
                this.Quantity = new Quantity(NumberType.All, null, null, null);
            }
        }
        #endregion CONSTRUCTORS

        #region FIELDS
        protected IEnumerable<DieCombo> _dieCombosToGain;

        /// <summary>
        /// Options offered in the last choice, in the order their choice actions index them. The
        /// list is rebuilt empty at the start of every DoEffect and read by DoEffect(int).
        /// </summary>
        private List<DieCombo> _gainableDieCombos;
        #endregion FIELDS

        #region PROPERTIES
        public IEnumerable<DieCombo> DieCombosToGain
        {
            get
            {
                return this._dieCombosToGain;
            }
        }

        public bool MustCoverArmorBox { get; private set; }
        public Quantity Quantity { get; private set; }
        #endregion PROPERTIES

        #region OVERRIDE METHODS
        public override void DoEffect()
        {
            this._gainableDieCombos = new List<DieCombo>();
            // GainDice resolves the receiver again with the same owner-or-partner rule.
            HeroCardController gainer = this.OwnerHeroCardController;
            
            if (this.Beneficiary == Engine.Beneficiary.Partner)
            {
                gainer = FindPartner(this.OwnerHeroCardController);
            }

            if (this.DieCombosToGain.Count() == 0)
            {
                Log.Warning("GainDiceEffectController.Count() was called, but it had no DieCombos to gain.");
            }

            if (this.PaymentDice.Count() > 0)
            {
                // Dice without a value add nothing, and the sum is held to 1..6 so it can be a
                // face value. Payment dice of 4 and 5 give 9, stored as 6. Payment dice with no
                // values give 0, stored as 1.
                int paymentValue = this.PaymentDice.Where(d => d.DieValue != null).Select(d => d.DieValue.Value).Sum();
                paymentValue = Math.Max(1, paymentValue);
                paymentValue = Math.Min(paymentValue, 6);
                // Only combos flagged PaymentValue take the value, and they are changed in place,
                // so the same objects carry it into the gains below.
                this._dieCombosToGain.Where(dc => dc.PaymentValue).ForEach(dc => dc.SetDieValue(paymentValue));
            }

            if (this.Quantity.IsAll)
            {
                this.GainDice(this.DieCombosToGain);
            }
            else if (this.Quantity.IsExactly && this.Quantity.MaximumNumber.HasValueWhere(i => i == 1))
            {
                // Maps each combo that can be offered to the supply die behind it. The map's size
                // then decides between a choice, a direct gain or nothing.
                Dictionary<DieCombo, Die> diceThatCanBeGained = new Dictionary<DieCombo, Die>();
                // if all of these DieCombos have a die type, we know we're gaining a specific die
                if (this.DieCombosToGain.All(dc => dc.DieType != null))
                {
                    foreach (DieCombo dieCombo in this.DieCombosToGain)
                    {
                        if (dieCombo.DieType != null)
                        {
                            // Only the first General Supply die of the combo's type is looked up,
                            // and its presence is what makes the combo offerable.
                            Die foundDie = this.GeneralSupply.FindDieAtLocation(d => d.DieType == dieCombo.DieType.Value);
                            // if not found, check whether the owner can discard a die of that type this turn
                            if (foundDie == null)
                            {
                                // Only dice the owner owns count here, even when the beneficiary
                                // is the partner.
                                if (this.FindDiscardableDice(d => d.IsDieType(dieCombo.DieType.Value) && this.OwnerHeroCardController.IsDieOwner(d)).Count() > 0)
                                {
                                    // The stored die is null here; the entry only records that
                                    // this combo can be offered because an owned die of its type
                                    // can be discarded.
                                    diceThatCanBeGained.Add(dieCombo, foundDie);
                                }
                            }
                            else
                            {
                                diceThatCanBeGained.Add(dieCombo, foundDie);
                            }
                        }
                    }
                }
                // a single DieCombo without a die type may be gained as any type found in the General Supply
                else if (this.DieCombosToGain.Count() == 1 && this.DieCombosToGain.All(dc => dc.DieType == null))
                {
                    // A single untyped combo without a value offers nothing, so the map stays
                    // empty.
                    if (this.DieCombosToGain.All(dc => dc.DieValue != null))
                    {
                        int value = this.DieCombosToGain.First().DieValue.Value;
                        // One new combo is made for each die type found in the supply, all with
                        // the same value. With a value of 3 and supply dice of two types, the map
                        // gets two entries and the player is asked to choose.
                        foreach (DieType type in Enum.GetValues(typeof(DieType)))
                        {
                            Die foundDie = this.GeneralSupply.FindDieAtLocation(d => d.DieType == type);
                            if (foundDie != null)
                            {
                                DieCombo newDieCombo = new DieCombo(type, value);
                                diceThatCanBeGained.Add(newDieCombo, foundDie);
                            }
                        }
                    }
                }

                // something like "Gain the die associated with the number of Wounds on [your Hero]"
                if (gainer != null)
                {
                    IEnumerable<DieCombo> dieCombosWithWoundsValue = this._dieCombosToGain.Where(dc => dc.WoundsValue);
                    if (dieCombosWithWoundsValue.Count() > 0)
                    {
                        // Only a positive wound count reaches the clamp, so the upper bound is
                        // what matters: 8 wounds set the value to 6, and 2 wounds set it to 2.
                        int dieValueToUseHere = gainer.Wounds;
                        if (dieValueToUseHere > 0)
                        {
                            dieValueToUseHere = Math.Max(1, dieValueToUseHere);
                            dieValueToUseHere = Math.Min(6, dieValueToUseHere);
                            foreach (DieCombo dieCombo in dieCombosWithWoundsValue)
                            {
                                dieCombo.SetDieValue(dieValueToUseHere);
                            }
                            this.GainDice(dieCombosWithWoundsValue);
                        }
                        else if (this.ChildEffectPolicy == ChildEffectPolicy.ParentCallsChild && this.ChildEffectController != null)
                        {
                            // With no wounds, nothing is gained from these combos. The child
                            // effect runs instead, but only when this parent is the one meant to
                            // start it.
                            this.DoChildEffect();
                        }
                    }
                }

                // Let the user choose which dice to gain, if more than one can be gained
                if (diceThatCanBeGained.Count() > 1)
                {
                    List<EffectChoice> choices = new List<EffectChoice>();
                    // The loop index i goes to the choice, while lastIndex points into
                    // _gainableDieCombos. The two differ once a combo with empty text is skipped,
                    // so the action must use lastIndex.
                    for (int i = 0; i < diceThatCanBeGained.Count(); i++)
                    {
                        KeyValuePair<DieCombo, Die> entry = diceThatCanBeGained.ElementAt(i);
                        string choiceText = entry.Key.ToOutputString();
                        if (choiceText != "")
                        {
                            this._gainableDieCombos.Add(entry.Key);
                            int lastIndex = this._gainableDieCombos.Count() - 1;
                            // lastIndex is declared inside the loop, so each lambda keeps its own
                            // value rather than the final one.
                            choices.Add(new EffectChoice(choiceText, () => DoEffect(lastIndex), i));
                        }
                    }
                    // If every option had empty text, no choice is raised and nothing is gained.
                    if (choices.Count() > 0)
                    {
                        // Returning here leaves the gain to DoEffect(int), called once the
                        // selection is made.
                        this.ActivateSelectEffect(this, choices, gainer.ToEnumerable());
                        return;
                    }
                }
                // A lone die is gained at once, unless the wounds above have gained it
                else if (diceThatCanBeGained.Count() == 1 && !diceThatCanBeGained.Keys.Single().WoundsValue)
                {
                    this.GainDice(diceThatCanBeGained.Keys);
                }
            }
            else
            {
                Log.Warning("GainDiceEffectController: Quantity type not yet supported: " + this.Quantity);
            }
        }

        public override void DoEffect(int choiceIndex)
        {
            // choiceIndex is a position in the list built by the most recent DoEffect call, not in
            // DieCombosToGain.
            this.GainDice(new[] { this._gainableDieCombos.ElementAt(choiceIndex) });
        }

        private void GainDice(IEnumerable<DieCombo> dieCombos)
        {
            HeroCardController gainer = this.OwnerHeroCardController;

            if (this.Beneficiary == Engine.Beneficiary.Partner)
            {
                gainer = FindPartner(gainer);
            }

            List<Die> diceGained = new List<Die>();
            // The gain starts at combo index 0 with an empty list. The completion callback stores
            // that same list object as EffectDice, so EffectDice is set only when the callback
            // runs.
            this.GainDice(gainer, dieCombos, 0, diceGained, this.MustCoverArmorBox, d => this.EffectDice = diceGained);
        }

        public override bool CanBeActivatedNow()
        {
            if (this.MustCoverArmorBox)
            {
                // An effect that must cover an armor box cannot activate unless at least one armor
                // challenge box is active.
                if (this.FindActiveChallengeBoxes(cbc => cbc.IsArmor).Count() < 1)
                {
                    return false;
                }
            }
            return base.CanBeActivatedNow();
        }

        public override bool CanBeEnabledNow()
        {
            // Such an effect is also disabled when no armor box can take another die.
            if (this.MustCoverArmorBox && !this.DoAnyArmorBoxesHaveSpaceForMoreDice())
            {
                return false;
            }
            return base.CanBeEnabledNow();
        }

        public override bool IsEffectLimitedByPeril()
        {
            if (this.IsCurrentChallengePeril())
            {
                DieType? perilDieType = this.CurrentPerilOptionDieType;
                if (perilDieType != null)
                {
                    // Untyped combos never limit the effect, and Heroic dice are allowed under any
                    // peril. Under a peril of one type, a combo of another non-Heroic type makes
                    // this true; otherwise the base class decides.
                    if (this.DieCombosToGain.Where(dc => dc.DieType != null).Any(dc => dc.DieType.Value != DieType.Heroic && dc.DieType.Value != perilDieType.Value))
                    {
                        return true;
                    }
                }
            }
            return base.IsEffectLimitedByPeril();
        }

        public override string ToOutputString()
        {
            // The texts of all combos are joined with no separator, and when they are all empty
            // the base text is used.
            string outputString = "";
            foreach (DieCombo dieCombo in this.DieCombosToGain)
            {
                outputString += dieCombo.ToOutputString();
            }
            if (outputString != "")
            {
                return outputString;
            }
            return base.ToOutputString();
        }
        #endregion OVERRIDE METHODS
    }
}
