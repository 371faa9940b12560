using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Controller;
using TMPro;
using UnityEngine;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// A hero to choose on the new-game screen: its card side for the party size, whether it is
    /// owned, and its checklist when progression is on.
    /// </summary>
    public class NewGameHeroItemView : MonoBehaviour
    {
        public TextMeshProUGUI TitleLabel;
        public TextMeshProUGUI ProgressionLabel;
        public GameObject PurchaseIndicator;
        public ShowFullCard ShowFullCard;
        public DoubleClickToggle Toggle;

        public CardController Card { get; private set; }

        public void Configure(HeroCardController hero)
        {
            Card = hero;
            ShowFullCard.Card = hero;
            TitleLabel.text = $"{hero.Title} ({(hero.CardSide == 1 ? "solo" : "party")} side, {hero.Health} health)";
            UpdatePurchaseIndicator();
        }

        public void ConfigureWithChecklist(ChecklistController checklist)
        {
            ShowFullCard.Checklist = checklist;
            ProgressionLabel.text = checklist == null ? "" : $"Focus: {checklist.Checklist.ChosenFocus?.Title ?? "none"}, talents earned: {checklist.Checklist.ActiveTalents.Count()}";
        }

        public void UpdatePurchaseIndicator()
        {
            PurchaseIndicator.SetActive(!DLCHelper.IsHeroPlayable(Card.Identifier));
        }
    }
}
