/*
 * Routes potion activations to the potion panel's view for that potion. Activate hands that view
 * the activation and a callback that proceeds with it, Deactivate cancels it there, and SetEnabled
 * toggles it without giving it a dice box.
 */
using Handelabra.OneDeckDungeon.Engine.Controller;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// A potion is used by clicking its view on the potion panel.
    /// </summary>
    public class PotionActivationView : ActivationView
    {
        public PotionPanel PotionPanel;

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
        /// The cast throws for any activation that is not a PotionActivation.
        /// </summary>
        private SkillView FindView(Activation activation) => PotionPanel.FindPotionView(((PotionActivation)activation).PotionController);
    }
}
