using Handelabra.OneDeckDungeon.Engine;
using TMPro;
using UnityEngine;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// An item a hero holds, which adds a die of its type.
    /// </summary>
    public class ItemView : MonoBehaviour
    {
        public TextMeshProUGUI Label;

        public Item Item { get; private set; }

        public void Configure(Item item)
        {
            Item = item;
            Label.text = item.ToString();
        }
    }
}
