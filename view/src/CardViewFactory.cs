/*
 * Picks a card view prefab by card type and side, instantiates it under the parent, activates it,
 * names it by the card's identifier and configures it. Prefabs is a static that a panel assigns
 * (FullCardPanel does so in Awake), so it must be set before the first call.
 */
using Handelabra.OneDeckDungeon.Engine.Controller;
using Handelabra.OneDeckDungeon.Engine.Model;
using UnityEngine;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// Makes the view of a card from the card view prefabs of the screen.
    /// </summary>
    public static class CardViewFactory
    {
        public enum CardViewType
        {
            FullCardFront,
            FullCardBack,
        }

        public static CardViewPrefabs Prefabs;

        public static CardView CreateCardView(CardController card, CardViewType type, Transform parent)
        {
            bool front = type == CardViewType.FullCardFront;
            // Only encounter and dungeon cards have a separate back prefab; hero, stairs and level
            // cards use one prefab for both sides, and any other type gets the basic skill prefab.
            CardView prefab = card.CardType switch
            {
                CardType.EncounterCard => front ? Prefabs.EncounterCardFrontPrefab : Prefabs.EncounterCardBackPrefab,
                CardType.Dungeon => front ? Prefabs.DungeonCardFrontPrefab : Prefabs.DungeonCardBackPrefab,
                CardType.Hero => Prefabs.HeroCardPrefab,
                CardType.Stairs => Prefabs.StairsCardPrefab,
                CardType.Level => Prefabs.LevelCardPrefab,
                _ => Prefabs.BasicSkillCardPrefab
            };
            CardView view = Object.Instantiate(prefab, parent);
            // The copy is activated whatever the prefab's own active state is.
            view.gameObject.SetActive(true);
            view.name = card.Identifier;
            // The side is still passed, so a one-prefab card can be configured as its back.
            view.Configure(card, front);
            return view;
        }
    }
}
