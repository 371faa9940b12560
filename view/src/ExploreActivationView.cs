/*
 * Forwards an explore activation to the exploration panel. Activating gives the panel a callback
 * that proceeds with the activation, and deactivating always reports success.
 */
using Handelabra.OneDeckDungeon.Engine.Controller;

namespace Handelabra.OneDeckDungeon.View
{
    public class ExploreActivationView : ActivationView
    {
        public ExplorationPanel ExplorationPanel;

        public override void Activate(Activation activation)
        {
            ExplorationPanel.ConfigureWithExploreActivation((ExploreActivation)activation, () => ProceedWithActivation(activation));
        }

        public override bool Deactivate(Activation activation)
        {
            ExplorationPanel.Deactivate((ExploreActivation)activation);
            return true;
        }

        public override void SetEnabled(Activation activation, bool enabled)
        {
            // The enabled flag is not passed on; the panel updates from the activation itself.
            ExplorationPanel.UpdateActivationEnabled((ExploreActivation)activation);
        }
    }
}
