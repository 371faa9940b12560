/*
 * Builds and holds the whole state of one game from freshly loaded content. The constructor picks
 * the dungeon and heroes by identifier and puts the encounter cards of the chosen deck types into
 * the deck. It fills the general supply with dice counted from the content's supply table and
 * gives each hero its own locations. Every location and die goes through AddLocation or AddDie, so
 * the Locations and Dice lists include them. Once heroes and basic skill cards are set, it stamps
 * every card with a unique instance identifier, makes one State per StateType and picks a seed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.OneDeckDungeon.Engine.Model
{
    /// <summary>
    /// One game: the dungeon and heroes with every card, location and die they use, the state
    /// the game is in and its journal.
    /// </summary>
    [Serializable]
    public class Game : BaseModel
    {
        /// <summary>
        /// Holds every location made through AddLocation; the levels' experience locations are
        /// created directly and are not in this list.
        /// </summary>
        private List<Location> _locations = new List<Location>();

        /// <summary>
        /// The deck is built from the given deck types, by default the base game's and the
        /// dungeon's. A hero with a checklist takes the skills of its earned talents and, once its
        /// basic-skill talent is earned, its chosen basic skill.
        /// </summary>
        public Game(
            string dungeonIdentifier,
            string[] heroIdentifiers,
            string? potionIdentifier = null,
            Campaign? campaign = null,
            Difficulty difficulty = Difficulty.Normal,
            Dictionary<string, Checklist>? checklistsByHero = null,
            DeckType[]? deckTypes = null)
        {
            // First throws InvalidOperationException when no dungeon has the given identifier, and
            // the hero lookup below fails the same way for an unknown hero.
            Content content = Content.Load();
            this.DungeonCard = content.Dungeons.First(d => d.Identifier == dungeonIdentifier);
            // Without explicit deck types, the base game's type and the dungeon's expansion are
            // used, and Distinct collapses them when the dungeon is itself a base game one.
            // Enum.Parse throws if the expansion identifier names no DeckType.
            this.DeckTypes = deckTypes ?? new[] { DeckType.BaseGame, Enum.Parse<DeckType>(this.DungeonCard.ExpansionIdentifier) }.Distinct().ToArray();
            this.Campaign = campaign;
            this.Difficulty = difficulty;
            // An empty dictionary counts as not using checklists, the same as null.
            this.IsUsingChecklists = checklistsByHero != null && checklistsByHero.Count > 0;
            // Heroes keep the order given in heroIdentifiers.
            this.HeroCards = heroIdentifiers.Select(id => content.Heroes.First(h => h.Identifier == id)).ToList();
            // An encounter enters the game only when its ExpansionIdentifier equals the name of
            // one of the chosen deck types.
            this.EncounterCards = content.Encounters.Where(e => this.DeckTypes.Any(t => t.ToString() == e.ExpansionIdentifier)).ToList();
            this.Levels = content.Levels;
            this.StairsCard = content.Stairs;
            this.Potions = content.Potions;
            // Links each encounter to its potion object by identifier; an encounter whose
            // PotionIdentifier matches no potion gets null.
            this.EncounterCards.ForEach(e => e.Potion = this.Potions.FirstOrDefault(p => p.Identifier == e.PotionIdentifier));
            // Gives the list of matching potions, so a null or unknown identifier leaves the party
            // with no initial potion.
            this.InitialPotions = this.Potions.Where(p => p.Identifier == potionIdentifier).ToList();
            // ActivePotions starts as a separate copy, so adding to it leaves InitialPotions as it
            // was.
            this.ActivePotions = this.InitialPotions.ToList();

            this.Deck = AddLocation(new Location(LocationType.Deck, "Dungeon Deck"));
            this.Discard = AddLocation(new Location(LocationType.Discard, "Discard"));
            this.DoorArea = AddLocation(new Location(LocationType.DoorArea, "Door Area"));
            this.GeneralSupply = AddLocation(new Location(LocationType.GeneralSupply, "General Supply"));
            this.OutOfGame = AddLocation(new Location(LocationType.OutOfGame, "Out of Game"));

            this.EncounterCards.ForEach(e => this.Deck.AddCard(e));
            // Each supply entry gives a die type and how many dice of it to make; an entry mapping
            // a type to 3 adds three such dice to the general supply.
            foreach (var supply in content.Supply)
            {
                for (int i = 0; i < supply.Value; i++)
                {
                    this.GeneralSupply.AddDie(AddDie(new Die(supply.Key)));
                }
            }
            // The poison die is registered with the other dice but starts out of the game rather
            // than in the general supply.
            this.PoisonDie = AddDie(new Die(DieType.Poison));
            this.OutOfGame.AddDie(this.PoisonDie);

            foreach (HeroCard hero in this.HeroCards)
            {
                // CardSide becomes the number of heroes, so Side gives the solo side for one hero
                // and the two-hero side for two.
                hero.CardSide = heroIdentifiers.Length;
                // Each hero gets five locations owned by its card: four titled with the hero's
                // name and a heroic feat storage titled with the feat.
                hero.DicePool = AddLocation(new Location(LocationType.DicePool, hero.Title + "'s Dice Pool", hero));
                hero.ItemLocation = AddLocation(new Location(LocationType.HeroInventory, hero.Title + "'s Items", hero));
                hero.SkillLocation = AddLocation(new Location(LocationType.Skills, hero.Title + "'s Skills", hero));
                hero.Tokens = AddLocation(new Location(LocationType.Tokens, hero.Title + "'s Tokens", hero));
                hero.HeroicFeatStorage = AddLocation(new Location(LocationType.HeroicFeatStorage, hero.HeroicFeat.Title, hero));
                // The caller's checklist carries only progress; its focuses, talents and basic
                // skill cards are read from the content's checklist with the same identifier.
                if (checklistsByHero != null && checklistsByHero.TryGetValue(hero.Identifier, out Checklist checklist))
                {
                    Checklist definition = content.Checklists.First(c => c.Identifier == checklist.Identifier);
                    var talents = definition.Focuses.SelectMany(f => f.Talents).ToList();
                    // Only active talents that have a skill count; each is matched by identifier
                    // across all focuses, and First throws if the definition lacks it.
                    hero.TalentSkills = checklist.ActiveTalents.Where(t => t.HasSkill).Select(t => talents.First(d => d.Identifier == t.Identifier).SkillDefinition).ToList();
                    // BasicSkillCard stays null when the basic skill isn't earned or the chosen
                    // identifier matches no definition.
                    hero.BasicSkillCard = checklist.HasEarnedBasicSkill
                        ? definition.BasicSkillCardDefinitions.FirstOrDefault(b => b.Identifier == checklist.ChosenBasicSkillIdentifier)
                        : null;
                }
                // Skills is rebuilt on each read but returns the same skill objects, so the owner
                // set here sticks to each talent, innate and basic skill.
                hero.Skills.ForEach(s => s.OwnerHeroCard = hero);
            }
            foreach (Level level in this.Levels)
            {
                // Each level's experience location has no hero owner and names the level as its
                // owner.
                level.ExperienceLocation = new Location(LocationType.ExperiencePoints, level.Title, null, level);
            }

            // Runs after heroes are set up because Cards includes the chosen basic skill cards.
            // The Guid in "N" format adds 32 hex digits, which tells apart instances that share an
            // identifier.
            foreach (Card card in this.Cards)
            {
                card.InstanceIdentifier = card.Identifier + "-" + Guid.NewGuid().ToString("N");
            }
            // One State is made for every StateType value; CurrentState is left unset here.
            this.States = Enum.GetValues<StateType>().Select(t => new State(t)).ToList();
            // Environment.TickCount counts milliseconds since system start, so seeds differ
            // between runs unless Seed is set afterwards.
            this.Seed = Environment.TickCount;
        }

        public DungeonCard DungeonCard { get; private set; }
        public IEnumerable<HeroCard> HeroCards { get; private set; }
        public List<EncounterCard> EncounterCards { get; private set; }
        public List<Level> Levels { get; private set; }
        public StairsCard StairsCard { get; private set; }
        public List<Potion> Potions { get; private set; }
        public List<Potion> InitialPotions { get; private set; }

        /// <summary>
        /// The potions the party knows and can use with potion tokens.
        /// </summary>
        public List<Potion> ActivePotions { get; private set; }
        public int PotionTokens { get; set; }
        /// <summary>
        /// Computed on each read, in this order: heroes, encounter cards, levels, chosen basic
        /// skill cards, then the dungeon and the stairs.
        /// </summary>
        public IEnumerable<Card> Cards => this.HeroCards.Concat<Card>(this.EncounterCards)
            .Concat(this.Levels)
            .Concat(this.HeroCards.Select(h => h.BasicSkillCard).Where(b => b != null))
            .Append(this.DungeonCard)
            .Append(this.StairsCard);
        public Campaign? Campaign { get; private set; }
        public Difficulty Difficulty { get; private set; }
        public bool IsUsingChecklists { get; private set; }

        /// <summary>
        /// The version of the achievements the game was made with.
        /// </summary>
        public int SavedAchievementSupportVersion { get; set; } = 1;

        public DeckType[] DeckTypes { get; private set; }
        public bool IsForestOfShadowsMode => this.DeckTypes.Contains(DeckType.ForestOfShadows);

        public IEnumerable<Location> Locations => this._locations;
        public Location Deck { get; private set; }
        public Location Discard { get; private set; }
        public Location DoorArea { get; private set; }
        public Location GeneralSupply { get; private set; }
        public Location OutOfGame { get; private set; }
        public Die PoisonDie { get; private set; }
        public List<Die> Dice { get; } = new List<Die>();

        public List<State> States { get; private set; }
        public State CurrentState { get; set; }
        public Challenge CurrentChallenge { get; private set; }
        public EncounterCard? CurrentEncounterCard { get; set; }
        public int CurrentLevelNumber { get; set; } = 1;
        public int TurnNumber { get; set; }

        /// <summary>
        /// Values that dice of a type show when rolled, in turn and over again, instead of random
        /// ones.
        /// </summary>
        public Dictionary<DieType, Queue<int>> FixedDiceValues { get; } = new Dictionary<DieType, Queue<int>>();
        public EndingResult? GameOverEndingResult { get; set; }
        public List<EncounterCard> RoomsEntered { get; } = new List<EncounterCard>();
        public int DamageTakenDuringBossFight { get; set; }
        public bool HasLeftAnEncounterBoxUncovered { get; set; }

        public Journal Journal { get; } = new Journal();

        /// <summary>
        /// Seeds the game's shuffles and rolls, so the same seed plays the same game.
        /// </summary>
        public int Seed { get; set; }

        /// <summary>
        /// CurrentChallenge has a private setter, so this is the way to change it.
        /// </summary>
        public void SetCurrentChallenge(Challenge challenge)
        {
            this.CurrentChallenge = challenge;
        }

        /// <summary>
        /// Registers the location and returns it, so creation and registration fit in one
        /// assignment; AddDie below does the same for dice.
        /// </summary>
        private Location AddLocation(Location location)
        {
            this._locations.Add(location);
            return location;
        }

        private Die AddDie(Die die)
        {
            this.Dice.Add(die);
            return die;
        }
    }
}
