/*
 * Fills a dungeon choice entry from its card controller, showing its title and difficulty. A
 * purchase indicator stays visible while the dungeon is not playable.
 */
using Handelabra.OneDeckDungeon.Engine.Controller;
using Handelabra.OneDeckDungeon.Engine.Model;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// A dungeon to choose on the new-game screen, and whether it is owned.
    /// </summary>
    public class NewGameDungeonItemView : MonoBehaviour
    {
        public TextMeshProUGUI TitleLabel;
        public Image CardImage;
        public GameObject PurchaseIndicator;
        public ShowFullCard ShowFullCard;
        public DoubleClickToggle Toggle;

        private DungeonCardController _dungeon;

        public void Configure(DungeonCardController dungeon, Campaign campaign)
        {
            _dungeon = dungeon;
            ShowFullCard.Card = dungeon;
            TitleLabel.text = $"{dungeon.Title} (difficulty {dungeon.DungeonDifficulty})";
            UpdatePurchaseIndicator();
        }

        public void UpdatePurchaseIndicator()
        {
            // Reads the dungeon stored by Configure, so Configure must run first; because the
            // method is public, it can be run again to refresh the indicator.
            PurchaseIndicator.SetActive(!DLCHelper.IsDungeonPlayable(_dungeon.Identifier));
        }
    }
}
