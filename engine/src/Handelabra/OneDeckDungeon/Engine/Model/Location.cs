/*
 * Keeps an ordered list of cards and a list of dice, and moves them between locations. AddCard and
 * AddDie take the item out of its previous OwnerLocation before adding it, so an item moved only
 * through these methods sits in one location at a time. Card slots are optional and are counted
 * only when TotalNumberOfCardSlots is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.OneDeckDungeon.Engine.Model
{
    /// <summary>
    /// A place that holds cards and dice. The first card is the top card.
    /// </summary>
    [Serializable]
    public class Location : BaseModel
    {
        private List<Die> _dice = new List<Die>();
        private List<Card> _cards = new List<Card>();

        public Location()
        {
        }

        public Location(LocationType locationType, string title, HeroCard? ownerHeroCard = null, Level? ownerLevel = null)
        {
            this.LocationType = locationType;
            this.Title = title;
            this.OwnerHeroCard = ownerHeroCard;
            this.OwnerLevel = ownerLevel;
        }

        public LocationType LocationType { get; set; }
        public string Title { get; set; }
        public HeroCard? OwnerHeroCard { get; set; }
        public Level? OwnerLevel { get; set; }
        public int? TotalNumberOfCardSlots { get; set; }
        public int PoisonTokens { get; set; }

        public IEnumerable<Die> Dice => this._dice;
        public IEnumerable<Card> Cards => this._cards;
        public int NumberOfDice => this._dice.Count;
        public int NumberOfCards => this._cards.Count;
        public Card TopCard => this._cards.FirstOrDefault();
        public Card BottomCard => this._cards.LastOrDefault();

        public bool IsGeneralSupply => this.LocationType == LocationType.GeneralSupply;
        public bool IsDicePool => this.LocationType == LocationType.DicePool;
        public bool IsDeck => this.LocationType == LocationType.Deck;
        public bool IsDiscard => this.LocationType == LocationType.Discard;
        public bool IsOutOfGame => this.LocationType == LocationType.OutOfGame;
        public bool IsExperiencePoints => this.LocationType == LocationType.ExperiencePoints;
        public bool IsDoorArea => this.LocationType == LocationType.DoorArea;
        public bool IsHeroicFeatStorage => this.LocationType == LocationType.HeroicFeatStorage;

        public bool IsCardSlotBased => this.TotalNumberOfCardSlots.HasValue;
        /// <summary>
        /// Null when the location has no slot count; otherwise the number of cards.
        /// </summary>
        public int? NumberOfFilledCardSlots => this.IsCardSlotBased ? this.NumberOfCards : null;
        /// <summary>
        /// Nullable arithmetic gives null when there is no slot count; 5 slots holding 3 cards
        /// gives 2.
        /// </summary>
        public int? NumberOfEmptyCardSlots => this.TotalNumberOfCardSlots - this.NumberOfFilledCardSlots;

        public IEnumerable<Card> FindCards(Func<Card, bool> criteria) => this._cards.Where(criteria);

        public void AddCard(Card card, bool toTop = false)
        {
            // Private fields of another Location are reachable here, which lets the move take the
            // card out of its old place. A card already here is removed and inserted again at the
            // chosen end, and without toTop it becomes the bottom card.
            card.OwnerLocation?._cards.Remove(card);
            this._cards.Insert(toTop ? 0 : this._cards.Count, card);
            card.OwnerLocation = this;
        }

        public void AddDie(Die die)
        {
            // Dice have no top or bottom; they are kept in the order they were added.
            die.OwnerLocation?._dice.Remove(die);
            this._dice.Add(die);
            die.OwnerLocation = this;
        }

        public void SetTopCard(Card card)
        {
            // Does nothing when the card isn't in this location.
            if (this._cards.Remove(card))
            {
                this._cards.Insert(0, card);
            }
        }

        public void SetBottomCard(Card card)
        {
            // Moves a card already here to the bottom; a card held elsewhere is left where it is.
            if (this._cards.Remove(card))
            {
                this._cards.Add(card);
            }
        }

        public void Shuffle(Random random)
        {
            // Gives each card a random sort key and orders by it, so a Random in the same state
            // gives the same order.
            this._cards = this._cards.OrderBy(c => random.Next()).ToList();
        }

        public string ToFriendlyString() => $"{this.Title}: {this.NumberOfCards} cards, {this.NumberOfDice} dice";
    }
}
