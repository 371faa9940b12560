/*
 * Queues roll activations and shows the roll button while any are queued. Each click proceeds with
 * the oldest queued activation, then records every one of its dice that has a value. Deactivate
 * removes an activation from the queue and hides the button once none remain.
 */
using System.Collections.Generic;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Controller;
using UnityEngine.UI;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// The roll button rolls the dice waiting in a pool, one hero's at a time; each value rolled
    /// counts toward the roll stats.
    /// </summary>
    public class RollDiceActivationView : ActivationView
    {
        public Button RollButton;

        private List<RollDiceActivation> _activations = new List<RollDiceActivation>();

        public override void Activate(Activation activation)
        {
            _activations.Add((RollDiceActivation)activation);
            RollButton.gameObject.SetActive(true);
            // With several queued activations, the button shows the enabled state of the one added
            // last.
            RollButton.interactable = activation.IsEnabled;
        }

        public void RollClicked()
        {
            // The oldest queued activation is rolled first; with none queued, the click does
            // nothing.
            RollDiceActivation roll = _activations.FirstOrDefault();
            if (roll != null)
            {
                ProceedWithActivation(roll);
                // The dice are read after proceeding, so the recorded values are the ones just
                // rolled; dice without a value are skipped.
                foreach (int value in roll.DiceToRoll.Where(d => d.HasCurrentValue).Select(d => d.CurrentValue.Value))
                {
                    ODDSocialHelper.RecordDieRoll(roll, value);
                }
            }
        }

        public override bool Deactivate(Activation activation)
        {
            _activations.Remove((RollDiceActivation)activation);
            RollButton.gameObject.SetActive(_activations.Any());
            return true;
        }

        public override void SetEnabled(Activation activation, bool enabled)
        {
            // A single button serves all queued activations, so any one of them can enable or
            // disable it.
            RollButton.interactable = enabled;
        }
    }
}
