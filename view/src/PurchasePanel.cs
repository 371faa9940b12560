/*
 * Asks whether to buy a card that is not owned, and starts a store purchase by the card's
 * identifier when Buy is clicked. The result is shown in the label and passed to purchaseFinished,
 * and Close only invokes the closed callback. Configure must run before either button is used.
 */
using System;
using Handelabra.OneDeckDungeon.Engine.Controller;
using TMPro;
using UnityEngine;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// Offers a hero or dungeon that is not owned for sale through the store.
    /// </summary>
    public class PurchasePanel : MonoBehaviour
    {
        public TextMeshProUGUI Label;

        private CardController _card;
        private Action<bool> _purchaseFinished;
        private Action _closed;

        public void Configure(CardController card, Action<bool> purchaseFinished, Action closed)
        {
            _card = card;
            _purchaseFinished = purchaseFinished;
            _closed = closed;
            Label.text = $"{card.Title} is not owned. Buy it?";
        }

        public void BuyClicked()
        {
            // The label and the caller are updated inside the store's callback, using its success
            // flag.
            Platform.Store.Purchase(_card.Identifier, success =>
            {
                Label.text = success ? $"{_card.Title} is yours." : "The purchase was not completed.";
                _purchaseFinished(success);
            });
        }

        public void CloseClicked()
        {
            _closed();
        }
    }
}
