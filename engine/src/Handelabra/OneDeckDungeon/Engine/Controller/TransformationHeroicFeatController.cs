/*
 * Lets the party spend time to roll extra strength or agility dice, limited by the current peril's
 * die type and by which dice are available. DoEffect() works out which types are allowed and
 * builds a cheap option, plus a costlier two-die option for a solo hero. It then runs a lone
 * option directly or hands several to the decision makers. When both types are allowed, the chosen
 * option defers to SelectDieTypeResponse for a second pick of type, carrying its time and dice
 * counts along.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class TransformationHeroicFeatController : HeroicFeatController
    {
        public TransformationHeroicFeatController ( GameController gameController, HeroicFeat feat ) : base ( gameController, feat ) { }

        /// <summary>
        /// Activation is blocked only during a peril whose option die type is magic, which neither
        /// roll here matches; any other challenge, or a peril with no option type, allows it.
        /// </summary>
        public override bool CanBeActivatedNow ()
        {
            if ( IsCurrentChallengePeril () )
            {
                if ( CurrentPerilOptionDieType.HasValue )
                {
                    if ( CurrentPerilOptionDieType.Value == DieType.Magic )
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public override void DoEffect ()
        {
            List<EffectChoice> choices = new List<EffectChoice> ();

            // A type is usable outside perils, or in a peril whose option is that type, and only
            // while at least one such die is available. For example, a strength peril with free
            // strength dice gives true here and false for agility.
            bool canUseStrengthDice = ( ! IsCurrentChallengePeril () || CurrentPerilOptionDieType.HasValueWhere ( ( DieType dt ) => dt == DieType.Strength ) )
                && FindAvailableDice ( ( Die d ) => d.IsStrength () ).Count () > 0;

            bool canUseAgilityDice = ( ! IsCurrentChallengePeril () || CurrentPerilOptionDieType.HasValueWhere ( ( DieType dt ) => dt == DieType.Agility ) )
                && FindAvailableDice ( ( Die d ) => d.IsAgility () ).Count () > 0;

            if ( canUseStrengthDice || canUseAgilityDice )
            {
                string message = "{Time}{Arrow}";

                if ( canUseStrengthDice && canUseAgilityDice )
                {
                    choices.Add ( new EffectChoice ( message + "{RollStrength}/{RollAgility}", () => SelectDieTypeResponse ( 1, 1 ), 0 ) );
                }
                else if ( canUseStrengthDice )
                {
                    choices.Add ( new EffectChoice ( message + "{RollStrength}", () => SpendTimeToRollDice ( 1, 1, DieType.Strength ), 0 ) );
                }
                else if ( canUseAgilityDice )
                {
                    choices.Add ( new EffectChoice ( message + "{RollAgility}", () => SpendTimeToRollDice ( 1, 1, DieType.Agility ), 0 ) );
                }
            }

            // The 3-time, 2-dice option is for a solo hero only and, like the first, is added only
            // when some type is usable, so with neither type the list stays empty.
            if ( NumberOfHeroes == 1 )
            {
                string message = "{Time}{Time}{Time}{Arrow}";

                if ( canUseStrengthDice && canUseAgilityDice )
                {
                    choices.Add ( new EffectChoice ( message + "{RollStrength}{RollStrength}/{RollAgility}{RollAgility}", () => SelectDieTypeResponse ( 3, 2 ), 1 ) );
                }
                else if ( canUseStrengthDice )
                {
                    choices.Add ( new EffectChoice ( message + "{RollStrength}{RollStrength}", () => SpendTimeToRollDice ( 3, 2, DieType.Strength ), 1 ) );
                }
                else if ( canUseAgilityDice )
                {
                    choices.Add ( new EffectChoice ( message + "{RollAgility}{RollAgility}", () => SpendTimeToRollDice ( 3, 2, DieType.Agility ), 1 ) );
                }
            }

            // Several options go to the decision makers; exactly one is taken straight away, so
            // it rolls the type its flags allow; none does nothing.
            if ( choices.Count () > 1 )
            {
                ActivateSelectEffect ( this, choices, DecisionMakers );
            }
            else if ( choices.Count () == 1 )
            {
                choices.First ().Action ();
            }
        }

        /// <summary>
        /// This is the second pick of die type, reusing the cost and count from the first choice.
        /// The labels double the roll symbol for two dice, so (3, 2) shows two strength symbols at
        /// index 0.
        /// </summary>
        private void SelectDieTypeResponse ( int timeToSpend, int numberOfDiceToRoll )
        {
            List<EffectChoice> choices = new List<EffectChoice> ();

            string strengthMessage = numberOfDiceToRoll == 1 ? "{RollStrength}" : "{RollStrength}{RollStrength}";
            string agilityMessage = numberOfDiceToRoll == 1 ? "{RollAgility}" : "{RollAgility}{RollAgility}";

            choices.Add ( new EffectChoice ( strengthMessage, () => SpendTimeToRollDice ( timeToSpend, numberOfDiceToRoll, DieType.Strength ), 0 ) );
            choices.Add ( new EffectChoice ( agilityMessage, () => SpendTimeToRollDice ( timeToSpend, numberOfDiceToRoll, DieType.Agility ), 1 ) );

            ActivateSelectEffect ( this, choices, DecisionMakers );
        }
    }
}
