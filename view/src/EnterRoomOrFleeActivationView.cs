/*
 * Lets the encounter panel offer the EnterRoomOrFleeActivation choice; the panel's bool result
 * goes unchanged to GiveInfo and the activation then proceeds. Deactivate and enabled-state
 * changes are both forwarded to the panel with only the activation.
 */
using UnityEngine;
using Handelabra.OneDeckDungeon.Engine.Model;
using Handelabra.OneDeckDungeon.Engine.Controller;

namespace Handelabra.OneDeckDungeon.View
{
    public class EnterRoomOrFleeActivationView : ActivationView
    {
        public EncounterPanel EncounterPanel;

        public override void Activate(Activation activation)
        {
            EnterRoomOrFleeActivation enterOrFlee = activation as EnterRoomOrFleeActivation;

            this.EncounterPanel.ConfigureWithActivation(enterOrFlee, (bool enter) => {
                enterOrFlee.GiveInfo(enter);
                // ProceedWithActivation tells GameViewController before and after calling Proceed.
                this.ProceedWithActivation(enterOrFlee);
            });
        }

        public override bool Deactivate(Activation activation)
        {
            this.EncounterPanel.Deactivate(activation as EnterRoomOrFleeActivation);

            return true;
        }

        public override void SetEnabled(Activation activation, bool enabled)
        {
            this.EncounterPanel.UpdateActivationEnabled(activation as EnterRoomOrFleeActivation);
        }
    }
}
