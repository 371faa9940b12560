/*
 * Marks one heroic die as awaited when a combat challenge leaves the dice-placing skill state,
 * then lets the storage base class handle the same action with that count already set.
 */
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class MomentumHeroicFeatController : HeoricFeatStorageController
    {

        public MomentumHeroicFeatController(GameController gameController, HeroicFeat heroicFeat) : base(gameController, heroicFeat)
        {

        }

        public override void AfterAction ( GameAction action )
        {
            if ( IsCurrentChallengeCombat () )
            {
                if (
                    IsChangeStateAction ( action,
                        ( ChangeStateAction a ) => a.FromStateController != null && a.FromStateController.IsStateType ( StateType.UseSkillsPlaceDice )
                    )
                )
                {
                    // This assigns rather than increments, so repeated transitions still leave
                    // exactly one die awaited.
                    this.WaitingForHeroicDice = 1;
                }
            }

            base.AfterAction ( action );
        }
    }
}
