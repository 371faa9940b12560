/*
 * Shows the time left from the game controller, and switches the label to the stairs token count
 * once the deck count reaches zero. Configure reads both counts once; DecrementDeck then counts
 * down locally without asking the controller again. A descend button is shown while a descend
 * activation is set, and clicking it runs the stored callback.
 */
using System;
using Handelabra.OneDeckDungeon.Engine.Controller;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// The time left in the dungeon deck and the stairs; once the stairs show, they are taken
    /// from here.
    /// </summary>
    public class HourglassView : MonoBehaviour
    {
        public TextMeshProUGUI Label;
        public Button DescendButton;

        private int _deck;
        private int _stairsTokens;
        private Action _descend;

        public void Configure(GameController gc)
        {
            _deck = gc.TimeRemaining;
            _stairsTokens = gc.StairsCardController.NumberOfTokens;
            UpdateLabel();
        }

        public void DecrementDeck()
        {
            _deck--;
            UpdateLabel();
        }

        /// <summary>
        /// For example, with 1 time left, one DecrementDeck makes _deck 0, and the label shows the
        /// token count read at Configure.
        /// </summary>
        private void UpdateLabel() => Label.text = _deck > 0 ? $"Time: {_deck}" : $"Stairs: {_stairsTokens} tokens";

        public void ConfigureWithDescendActivation(DescendActivation activation, Action done)
        {
            _descend = done;
            DescendButton.gameObject.SetActive(true);
            // The button is made visible first and then made clickable only if the activation is
            // enabled.
            UpdateActivationEnabled(activation);
        }

        public void DescendClicked()
        {
            // Does nothing once Deactivate has cleared the callback.
            _descend?.Invoke();
        }

        public void Deactivate(DescendActivation activation)
        {
            _descend = null;
            DescendButton.gameObject.SetActive(false);
        }

        public void UpdateActivationEnabled(DescendActivation activation)
        {
            DescendButton.interactable = activation.IsEnabled;
        }
    }
}
