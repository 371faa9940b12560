/*
 * Routes heroic feat activations to the hero panel's skill view for that feat. Activate hands the
 * view the activation and a callback that proceeds with it, Deactivate cancels it there, and
 * SetEnabled toggles the view without giving it a dice box.
 */
using Handelabra.OneDeckDungeon.Engine.Controller;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// The heroic feat is used by clicking its view on the hero's panel.
    /// </summary>
    public class HeroicFeatActivationView : ActivationView
    {
        public HeroesPanel HeroesPanel;

        public override void Activate(Activation activation)
        {
            FindView(activation).ConfigureWithActivation(activation, () => ProceedWithActivation(activation));
        }

        public override bool Deactivate(Activation activation)
        {
            FindView(activation).CancelActivation(activation);
            return true;
        }

        public override void SetEnabled(Activation activation, bool enabled)
        {
            FindView(activation).SetActivationEnabled(activation, enabled, null);
        }

        /// <summary>
        /// The cast throws for any activation that is not a HeroicFeatActivation.
        /// </summary>
        private SkillView FindView(Activation activation) => HeroesPanel.FindHeroicFeatView(((HeroicFeatActivation)activation).HeroicFeatController);
    }
}
