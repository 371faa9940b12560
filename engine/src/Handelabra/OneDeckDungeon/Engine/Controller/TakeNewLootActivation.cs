/*
 * Asks only the hero taking the loot which of their cards the new loot replaces, and holds that
 * card for the typed response.
 */
using System;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// A hero at the limit of the level takes new loot in place of one of their cards.
    /// </summary>
    public class TakeNewLootActivation : Activation
    {
        public TakeNewLootActivation(
            GameController gameController,
            BaseController source,
            HeroCardController hero,
            EncounterCardController newLoot,
            LootType lootType,
            Action<TakeNewLootActivation> response)
            : base(gameController, source, hero.ToEnumerable(), a => response((TakeNewLootActivation)a))
        {
            this.Hero = hero;
            this.NewLoot = newLoot;
            this.LootType = lootType;
        }

        public HeroCardController Hero { get; private set; }
        public EncounterCardController NewLoot { get; private set; }
        public LootType LootType { get; private set; }
        /// <summary>
        /// Null until GiveInfo runs; the hero, the new loot and its type are fixed at construction.
        /// </summary>
        public CardController? CardToReplace { get; private set; }

        public void GiveInfo(CardController cardToReplace)
        {
            this.CardToReplace = cardToReplace;
        }
    }
}
