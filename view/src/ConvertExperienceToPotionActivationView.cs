/*
 * Opens the level panel for a ConvertExperienceToPotionActivation behind a dimming panel; the
 * panel's callback carries no value and just proceeds the activation, and Deactivate closes the
 * panel and removes the dimming. SetEnabled forwards the activation to the panel without the
 * enabled flag.
 */
using UnityEngine;
using Handelabra.OneDeckDungeon.Engine.Model;
using Handelabra.OneDeckDungeon.Engine.Controller;

namespace Handelabra.OneDeckDungeon.View
{
    public class ConvertExperienceToPotionActivationView : ActivationView
    {
        public LevelPanel LevelPanel;
        public DimmingPanel DimmingPanel;

        public override void Activate(Activation activation)
        {
            ConvertExperienceToPotionActivation convert = activation as ConvertExperienceToPotionActivation;

            this.LevelPanel.ConfigureWithActivation(convert, () => {
                this.ProceedWithActivation(activation);
            });
            this.DimmingPanel.Show(true);            
        }

        public override bool Deactivate(Activation activation)
        {
            this.LevelPanel.Deactivate();
            this.DimmingPanel.Hide(true);

            return true;
        }

		public override void SetEnabled(Activation activation, bool enabled)
		{
            this.LevelPanel.UpdateActivationEnabled(activation as ConvertExperienceToPotionActivation);
        }
    }
}
