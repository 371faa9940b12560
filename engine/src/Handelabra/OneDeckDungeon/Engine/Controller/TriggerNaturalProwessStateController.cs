/*
 * Offers every heroic feat usable now, followed by a continue choice that deactivates them all.
 * When no feat is usable, nothing at all is offered. The next state is always dice gathering.
 */
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// Before the boss fight, each hero may use a heroic feat that can be used now.
    /// </summary>
    public class TriggerNaturalProwessStateController : StateController
    {
        public TriggerNaturalProwessStateController(GameController gameController, State state) : base(gameController, state)
        {
        }

        public override void RunState(bool fromSavedGame)
        {
            // The feats are listed first, so the set on offer is fixed before any activation runs.
            var heroicFeats = this.HeroCardControllers.Select(h => h.HeroicFeatController).Where(f => f.CanBeActivatedNow()).ToList();
            foreach (HeroicFeatController heroicFeat in heroicFeats)
            {
                this.GameController.Activate(new HeroicFeatActivation(this.GameController, this, heroicFeat, false));
            }
            if (heroicFeats.Any())
            {
                this.GameController.Activate(new ContinueActivation(this.GameController, this, ContinueReason.HeroicFeat, a => DeactivateAll(false)));
            }
        }

        public override StateController GetNextStateController() => FindStateController(StateType.GatherDice);
    }
}
