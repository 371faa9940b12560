/*
 * Shows a peril's options as numbered labels. When ChooseOption gets a number, it gives that
 * option to the activation and proceeds. The activation is kept from Activate until Deactivate,
 * and ChooseOption does nothing outside that span.
 */
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Controller;
using TMPro;
using UnityEngine;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// Lists a peril's options; choosing one by its number takes it on.
    /// </summary>
    public class PerilOptionsActivationView : ActivationView
    {
        public GameObject OptionsPanel;
        public TextMeshProUGUI[] OptionLabels;

        private PerilOptionsActivation _activation;

        public override void Activate(Activation activation)
        {
            _activation = (PerilOptionsActivation)activation;
            OptionsPanel.SetActive(true);
            var options = _activation.PerilController.PerilOptionControllers.ToList();
            // Labels past the option count are blanked; for example, 3 labels and 2 options leave
            // the third empty. Options past the label count get no label.
            for (int i = 0; i < OptionLabels.Length; i++)
            {
                OptionLabels[i].text = i < options.Count ? $"{i}: {options[i].ToFriendlyString()}" : "";
            }
        }

        public void ChooseOption(int index)
        {
            if (_activation != null)
            {
                // The index matches the numbers shown, since both come from the same option order.
                _activation.GiveInfo(_activation.PerilController.PerilOptionControllers.ElementAt(index));
                ProceedWithActivation(_activation);
            }
        }

        public override bool Deactivate(Activation activation)
        {
            _activation = null;
            OptionsPanel.SetActive(false);
            return true;
        }

        /// <summary>
        /// Left empty: the enabled state does not change the options panel.
        /// </summary>
        public override void SetEnabled(Activation activation, bool enabled)
        {
        }
    }
}
