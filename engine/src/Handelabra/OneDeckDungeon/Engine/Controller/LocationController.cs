/*
 * Wraps one Location model and exposes it to the rest of the engine through controllers. Most
 * properties read straight through to the model, while card members map the model's cards to their
 * CardControllers on each read. Search helpers filter dice and card controllers at this location
 * by caller-given predicates and return the first match or null. Other members compare this
 * location with a hero's item or skill location, build a display name, look up cards by index, or
 * reorder cards for debugging.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class LocationController : BaseController
    {
        #region CONSTRUCTORS
        public LocationController(GameController gameController, Location location) : base(gameController)
        {
            this.Location = location;
        }
        #endregion CONSTRUCTORS

        /// <summary>
        /// The wrapped model is also what BaseModel returns, and every delegating property reads it
        /// on each call.
        /// </summary>
        protected Location Location { get; set; }

        public override BaseModel BaseModel
        {
            get
            {
                return this.Location;
            }
        }

        public IEnumerable<Die> Dice
        {
            get
            {
                return this.Location.Dice;
            }
        }

        public IEnumerable<CardController> CardControllers
        {
            get
            {
                // A new list is built on every read, so callers get a snapshot and each read walks
                // all cards. Entries come from FindCardController, one per card in model order,
                // and the helpers below skip null entries.
                var cardControllers = new List<CardController>();
                foreach (var card in this.Location.Cards)
                {
                    cardControllers.Add(FindCardController(card));
                }
                return cardControllers;
            }
        }

        public LocationType LocationType
        {
            get
            {
                return this.Location.LocationType;
            }
        }

        public bool IsGeneralSupply
        {
            get
            {
                return this.Location.IsGeneralSupply;
            }
        }

        public bool IsDicePool
        {
            get
            {
                return this.Location.IsDicePool;
            }
        }

        public bool IsDeck
        {
            get
            {
                return this.Location.IsDeck;
            }
        }

        public bool IsDiscard
        {
            get
            {
                return this.Location.IsDiscard;
            }
        }

        public bool IsOutOfGame
        {
            get
            {
                return this.Location.IsOutOfGame;
            }
        }

        public bool IsExperiencePoints
        {
            get
            {
                return this.Location.IsExperiencePoints;
            }
        }

        public bool IsDoorArea
        {
            get
            {
                return this.Location.IsDoorArea;
            }
        }

        // Storage area for Heroic Feats
        public bool IsHeroicFeatStorage
        {
            get
            {
                return this.Location.IsHeroicFeatStorage;
            }
        }

        public int NumberOfDice
        {
            get
            {
                return this.Location.NumberOfDice;
            }
        }

        public CardController TopCard
        {
            get
            {
                return this.FindCardController(this.Location.TopCard);
            }
        }

        public CardController BottomCard
        {
            get
            {
                return this.FindCardController(this.Location.BottomCard);
            }
        }

        public int NumberOfCards
        {
            get
            {
                return this.Location.NumberOfCards;
            }
        }

        public HeroCardController OwnerHeroCardController
        {
            get
            {
                // A location without an owning hero card yields null rather than a lookup.
                if (this.Location.OwnerHeroCard != null)
                {
                    return this.FindHeroCardController(this.Location.OwnerHeroCard);
                }
                return null;
            }
        }

        public LevelController OwnerLevelController
        {
            get
            {
                if (this.Location.OwnerLevel != null)
                {
                    // The same rule applies to an owning level: no level gives null.
                    return this.FindLevelController(this.Location.OwnerLevel);
                }
                return null;
            }
        }

        public string Title
        {
            get
            {
                return this.Location.Title;
            }
        }

        public IEnumerable<EncounterCardController> EncounterCardControllers
        {
            get
            {
                // Null controllers are dropped before ToEncounter, and only encounter cards are
                // kept.
                return this.CardControllers.Where(cc => cc != null && cc.IsEncounter).Select(cc => cc.ToEncounter());
            }
        }

        public bool IsCardSlotBased
        {
            get
            {
                return this.Location.IsCardSlotBased;
            }
        }

        public int? TotalNumberOfCardSlots
        {
            get
            {
                return this.Location.TotalNumberOfCardSlots;
            }
        }

        public int? NumberOfFilledCardSlots
        {
            get
            {
                return this.Location.NumberOfFilledCardSlots;
            }
        }

        public int? NumberOfEmptyCardSlots
        {
            get
            {
                return this.Location.NumberOfEmptyCardSlots;
            }
        }

        public int PoisonTokens
        {
            get
            {
                return this.Location.PoisonTokens;
            }
        }

        public string Name
        {
            get
            {
                // General Supply gets a fixed name, and Tokens is named after its owner hero's
                // title, so a Tokens location needs an owner. Any other type uses its enum name.
                if (this.LocationType == LocationType.GeneralSupply)
                {
                    return "General Supply";
                }
                else if (this.LocationType == LocationType.Tokens)
                {
                    return this.OwnerHeroCardController.Title + "'s Tokens";
                }
                return this.LocationType.ToString();
            }
        }

        public Die FindDieAtLocation(Func<Die, bool> dieCriteria)
        {
            // A null predicate matches any die.
            if (dieCriteria == null)
            {
                dieCriteria = d => true;
            }

            // Dice come through the inherited FindDice and are kept when their own OwnerLocation
            // is this location. The result therefore rests on each die's location field rather
            // than on the Dice list, and with no match it is null.
            Func<Die, bool> criteria = d => d != null && d.OwnerLocation == this.Location && dieCriteria(d);
            return this.FindDice(criteria).FirstOrDefault();
        }

        public IEnumerable<Die> FindDiceAtLocation(Func<Die, bool> dieCriteria)
        {
            // Unlike FindDieAtLocation, this filters the Dice list directly and does not replace a
            // null predicate, which LINQ's Where rejects with ArgumentNullException.
            return this.Dice.Where(dieCriteria);
        }

        public bool IsLocation(Location location)
        {
            return location == this.Location;
        }

        public IEnumerable<CardController> FindCardControllersAtLocation(Func<CardController, bool> cardCriteria)
        {
            // Null controllers are skipped before the predicate runs, so predicates need not check
            // for null.
            return this.CardControllers.Where(cc => cc != null && cardCriteria(cc));
        }

        public CardController FindCardControllerAtLocation(string identifier)
        {
            // When several controllers match, the first in card order is returned.
            return this.FindCardControllersAtLocation(cc => cc.Identifier == identifier).FirstOrDefault();
        }

        public IEnumerable<EncounterCardController> FindEncounterCardControllersAtLocation(Func<EncounterCardController, bool> encounterCriteria)
        {
            // Non-encounter cards are dropped before the encounter predicate sees them.
            return this.FindCardControllersAtLocation(cc => cc.IsEncounter).Select(cc => cc.ToEncounter()).Where(encounterCriteria);
        }

        public CardController FindCardControllerAtLocation(Func<CardController, bool> cardCriteria)
        {
            return this.FindCardControllersAtLocation(cardCriteria).FirstOrDefault();
        }

        public EncounterCardController FindEncounterCardControllerAtLocation(Func<EncounterCardController, bool> encounterCriteria)
        {
            return this.FindEncounterCardControllersAtLocation(encounterCriteria).FirstOrDefault();
        }

        public IEnumerable<Die> FindStrengthDice()
        {
            return this.FindDiceAtLocation(d => d.IsStrength());
        }

        public IEnumerable<Die> FindAgilityDice()
        {
            return this.FindDiceAtLocation(d => d.IsAgility());
        }

        public IEnumerable<Die> FindMagicDice()
        {
            return this.FindDiceAtLocation(d => d.IsMagic());
        }

        public IEnumerable<Die> FindHeroicDice()
        {
            return this.FindDiceAtLocation(d => d.IsHeroic());
        }

        public virtual string ToFriendlyString()
        {
            return this.Location.ToFriendlyString();
        }

        public void DebugSetTopCard(CardController cardController)
        {
            // The card is matched by instance identifier, not by controller reference. A
            // controller with no card here leaves the order unchanged.
            Card card = this.Location.FindCards(c => c.InstanceIdentifier == cardController.InstanceIdentifier).FirstOrDefault();
            if (card != null)
            {
                this.Location.SetTopCard(card);
            }
        }

        public void DebugSetBottomCard(CardController cardController)
        {
            // Uses the same match as DebugSetTopCard, and no match means no change.
            Card card = this.Location.FindCards(c => c.InstanceIdentifier == cardController.InstanceIdentifier).FirstOrDefault();
            if (card != null)
            {
                this.Location.SetBottomCard(card);
            }
        }

        public bool HasCardController(CardController cardController)
        {
            // Checks membership in a freshly built list with the list's Contains.
            return this.CardControllers.Contains(cardController);
        }

        public bool HasDie(Die die)
        {
            return this.Dice.Contains(die);
        }

        public bool IsItemLocationOfHero(HeroCardController hero)
        {
            // All three must hold: the location has an owner, that owner is the given hero, and
            // the hero's item location is this very controller.
            return this.OwnerHeroCardController != null && hero == this.OwnerHeroCardController && this == hero.ItemLocation;
        }

        public bool IsSkillLocationOfHero(HeroCardController hero)
        {
            // Runs the same test as IsItemLocationOfHero, against the hero's skill location.
            return this.OwnerHeroCardController != null && hero == this.OwnerHeroCardController && this == hero.SkillLocation;
        }

        public int? IndexOf(CardController cc)
        {
            // The position is within a freshly built controller list, in model card order.
            return this.CardControllers.IndexOf(cc);
        }

        public CardController GetCardByIndex(int index)
        {
            // Slot-based locations check the index against the slot total before reading. With 3
            // slots, index 3 logs a warning and returns null, while index 2 reads the third entry.
            if (this.IsCardSlotBased)
            {
                if (index < this.TotalNumberOfCardSlots.Value)
                {
                    // ElementAt still throws if the index is negative or the list has too few
                    // entries.
                    return this.CardControllers.ElementAt(index);
                }
                Log.Warning("GetCardByIndex() was called with slot number " + index + " which is outside the range of cards in this location: " + this.TotalNumberOfCardSlots);
            }
            else
            {
                // Other locations have no bound check here, so an index outside the card list
                // throws from ElementAt.
                return this.CardControllers.ElementAt(index);
            }
            return null;
        }
    }
}
