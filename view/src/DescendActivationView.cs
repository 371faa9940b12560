/*
 * For a DescendActivation, shows the exploration panel configured from the game controller and an
 * hourglass whose callback proceeds the activation, all behind a dimming panel. Deactivate hands
 * the activation back to the hourglass and removes the dimming; enabled-state changes go to the
 * hourglass alone, which receives only the activation.
 */
using UnityEngine;
using Handelabra.OneDeckDungeon.Engine.Model;
using Handelabra.OneDeckDungeon.Engine.Controller;

namespace Handelabra.OneDeckDungeon.View
{
    public class DescendActivationView : ActivationView
    {
        public ExplorationPanel ExplorationPanel;
        public HourglassView HourglassView;
        public DimmingPanel DimmingPanel;

        public override void Activate(Activation activation)
        {
            this.ExplorationPanel.gameObject.SetActive(true);
            this.ExplorationPanel.ConfigureWithGame(activation.GameController);

            DescendActivation descend = activation as DescendActivation;

            this.HourglassView.ConfigureWithDescendActivation(descend, () => {
                this.ProceedWithActivation(activation);
            });
            this.DimmingPanel.Show(true);
        }

        public override bool Deactivate(Activation activation)
        {
            this.HourglassView.Deactivate(activation as DescendActivation);
            this.DimmingPanel.Hide(true);

            return true;
        }

        public override void SetEnabled(Activation activation, bool enabled)
        {
            this.HourglassView.UpdateActivationEnabled(activation as DescendActivation);
        }
    }
}
