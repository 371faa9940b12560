/*
 * Lets the owning hero spend time to place a heroic die of fixed value straight into the current
 * challenge. DoEffect() picks the option: a solo hero chooses between two costs, while a party
 * always gets the cheaper one. DoEffect(int) then spends the time, takes the first heroic die from
 * the general supply and asks the owner to choose a box that die can fill.
 */
using System.Collections.Generic;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class OpeningShotHeroicFeatController : HeroicFeatController
    {
        public OpeningShotHeroicFeatController ( GameController gameController, HeroicFeat heroicFeat ) : base ( gameController, heroicFeat ) { }

        public override void DoEffect ()
        {
            // Only a solo hero sees the costlier choice; with several heroes, index 0 runs with no
            // selection.
            if ( NumberOfHeroes == 1 )
            {
                var choices = new List<EffectChoice> ();

                choices.Add ( new EffectChoice ( "{Time}{Arrow}{Heroic}[b]4[/b]", () => DoEffect ( 0 ), 0 ) );
                choices.Add ( new EffectChoice ( "{Time}{Time}{Time}{Arrow}{Heroic}[b]6[/b]", () => DoEffect ( 1 ), 1 ) );

                ActivateSelectEffect ( this, choices, OwnerHeroCardController.ToEnumerable () );
            }
            else
            {
                DoEffect ( 0 );
            }
        }

        public override void DoEffect ( int choiceIndex )
        {
            int timeToSpend = 1;
            int dieValue = 4;

            // Index 1 costs 3 time for a value of 6; any other index keeps 1 time and a value of
            // 4.
            if ( choiceIndex == 1 )
            {
                timeToSpend = 3;
                dieValue = 6;
            }

            SpendTime ( timeToSpend, SpendTimeReason.Effect );

            Die heroicDie = GeneralSupply.FindHeroicDice ().FirstOrDefault ();

            if ( heroicDie != null )
            {
                // boxes that are above the die value are ineligible candidates
                // may leave controller's hands empty, otherwise they would be forced to
                // place the die in a box with a higher value than they place in another trial
                IEnumerable<ChallengeBoxController> eligibleBoxes = ActiveChallengeBoxesForCurrentChallenge
                    .Where ( ( cbc ) => cbc.IsMultiBox || ( cbc.BoxValue.HasValue && cbc.BoxValue.Value <= dieValue ) );
                                    
                SelectChallengeBoxAndPlaceDie ( OwnerHeroCardController, eligibleBoxes, heroicDie, dieValue );
            }
        }
    }
}
