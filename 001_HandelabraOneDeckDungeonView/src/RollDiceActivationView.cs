using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Controller;
using UnityEngine.UI;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// The roll button rolls the dice waiting in the pool; each value rolled counts toward the
    /// roll stats.
    /// </summary>
    public class RollDiceActivationView : ActivationView
    {
        public Button RollButton;

        private RollDiceActivation _activation;

        public override void Activate(Activation activation)
        {
            _activation = (RollDiceActivation)activation;
            RollButton.gameObject.SetActive(true);
            RollButton.interactable = activation.IsEnabled;
        }

        public void RollClicked()
        {
            RollDiceActivation roll = _activation;
            if (roll != null)
            {
                ProceedWithActivation(roll);
                foreach (int value in roll.DiceToRoll.Where(d => d.HasCurrentValue).Select(d => d.CurrentValue.Value))
                {
                    ODDSocialHelper.RecordDieRoll(roll, value);
                }
            }
        }

        public override bool Deactivate(Activation activation)
        {
            _activation = null;
            RollButton.gameObject.SetActive(false);
            return true;
        }

        public override void SetEnabled(Activation activation, bool enabled)
        {
            RollButton.interactable = enabled;
        }
    }
}
