using System.Collections.Generic;
using Handelabra.OneDeckDungeon.Engine.Controller;
using UnityEngine;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// Shows its card full size in the full card panel, with the cards around it and the hero's
    /// checklist.
    /// </summary>
    public class ShowFullCard : MonoBehaviour
    {
        public FullCardPanel FullCardPanel;
        public CardView CardView;
        public CardController Card;
        public IEnumerable<CardController> ContextCards;
        public bool OverrideShowFrontSide;
        public ChecklistController Checklist;

        public void Show()
        {
            FullCardPanel.Show(this);
        }
    }
}
