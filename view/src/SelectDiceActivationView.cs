/*
 * Highlights each die choice and toggles it in a picked list when clicked, up to the activation's
 * maximum. Done gives the list and proceeds once the minimum is reached. Each Activate clears the
 * list, and Deactivate removes the highlights and forgets the activation.
 */
using System.Collections.Generic;
using Handelabra.OneDeckDungeon.Engine.Controller;
using Handelabra.OneDeckDungeon.Engine.Model;
using UnityEngine.UI;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// Dice are picked by clicking them; the done button gives the picked dice once enough are
    /// picked.
    /// </summary>
    public class SelectDiceActivationView : ActivationView
    {
        public DiceUIPanel DiceUIPanel;
        public Button DoneButton;

        private SelectDiceActivation _activation;
        /// <summary>
        /// Filled by clicks between Activate and Done, and never holds more dice than the
        /// activation's maximum.
        /// </summary>
        private List<Die> _selected = new List<Die>();

        public override void Activate(Activation activation)
        {
            _activation = (SelectDiceActivation)activation;
            _selected.Clear();
            foreach (Die die in _activation.DiceChoices)
            {
                DiceUIPanel.HighlightDie(die, true, clicked =>
                {
                    // Clicking a picked die removes it; otherwise the die is added only while
                    // under the maximum. For example, with a maximum of 2 and two dice picked, a
                    // third click changes nothing.
                    if (!_selected.Remove(clicked) && _selected.Count < _activation.MaximumNumber)
                    {
                        _selected.Add(clicked);
                    }
                    // The picked mark follows the list, so it stays off when the cap blocks an
                    // add.
                    DiceUIPanel.SetPicked(clicked, _selected.Contains(clicked));
                });
            }
            DoneButton.gameObject.SetActive(true);
        }

        public void DoneClicked()
        {
            // Below the minimum, or after Deactivate, the click does nothing.
            if (_activation != null && _selected.Count >= _activation.MinimumNumber)
            {
                // The same list object is handed over, and the next Activate clears it.
                _activation.GiveInfo(_selected);
                ProceedWithActivation(_activation);
            }
        }

        public override bool Deactivate(Activation activation)
        {
            foreach (Die die in ((SelectDiceActivation)activation).DiceChoices)
            {
                DiceUIPanel.HighlightDie(die, false);
            }
            DoneButton.gameObject.SetActive(false);
            _activation = null;
            return true;
        }

        public override void SetEnabled(Activation activation, bool enabled)
        {
            DoneButton.interactable = enabled;
        }
    }
}
