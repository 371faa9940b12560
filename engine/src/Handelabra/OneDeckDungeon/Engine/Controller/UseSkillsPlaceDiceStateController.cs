/*
 * On entering, opens everything the heroes may do during the encounter: one activation per active
 * challenge box, the skills, the potions, eligible heroic feats, conversion of dice to a heroic
 * die, and a continue choice to end the encounter. Leaving the state deactivates them all, and
 * suffering consequences always follows.
 */
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// The heroes place dice in the boxes and use skills, potions and heroic feats until they
    /// end the encounter or round.
    /// </summary>
    public class UseSkillsPlaceDiceStateController : StateController
    {
        public UseSkillsPlaceDiceStateController(GameController gameController, State state) : base(gameController, state)
        {
        }

        public override void RunState(bool fromSavedGame)
        {
            foreach (ChallengeBoxController box in this.ActiveChallengeBoxesForCurrentChallenge)
            {
                this.GameController.Activate(new ChallengeBoxActivation(this.GameController, this, box));
            }
            ActivateSkills(false);
            foreach (PotionController potion in this.GameController.ActivePotionControllers)
            {
                this.GameController.Activate(new PotionActivation(this.GameController, this, potion, true));
            }
            // In a boss fight a feat must also be usable there; outside one, any feat usable now
            // is offered. The list is built before activating, so activations do not change the
            // set being walked.
            foreach (HeroicFeatController heroicFeat in this.HeroCardControllers
                .Select(h => h.HeroicFeatController)
                .Where(f => f.CanBeActivatedNow() && (!IsCurrentChallengeBoss() || f.IsUsableInBossFight))
                .ToList())
            {
                this.GameController.Activate(new HeroicFeatActivation(this.GameController, this, heroicFeat, true));
            }
            this.GameController.Activate(new ConvertDiceToHeroicDieActivation(this.GameController, this));
            this.GameController.Activate(new ContinueActivation(this.GameController, this, ContinueReason.EndEncounter, null));
        }

        public override StateController GetNextStateController() => FindStateController(StateType.SufferConsequences);

        public override void LeaveState()
        {
            DeactivateAll(true);
        }
    }
}
