/*
 * Holds the engine's shared enumerations: the game's states, the kinds of dice and items, and the
 * reasons and kinds that tag actions, choices, locations and results. State controllers name their
 * successor by StateType; for example, the start of an encounter leads to GatherDice, and placing
 * dice leads to SufferConsequences. Members take values from zero in declared order, so inserting
 * or reordering a member changes the number of every later one.
 */
namespace Handelabra.OneDeckDungeon.Engine
{
    public enum StateType
    {
        /// <summary>
        /// Default is the zero value, so an unset StateType reads as Default.
        /// </summary>
        Default,
        ChooseDungeonOption,
        Explore,
        ResistPoison,
        EndOfTurn,
        BeforeEncounter,
        StartOfEncounter,
        GatherDice,
        UseSkillsPlaceDice,
        SufferConsequences,
        Loot,
        EndOfEncounter,
        EndOfRound,
        TriggerNaturalProwess,
        ConfirmNextThreat,
        PerformBoss1,
        PerformBoss2,
        InStageEffect
    }

    /// <summary>
    /// Strength, Agility and Magic share their values with Item.
    /// </summary>
    public enum DieType { Strength, Agility, Magic, Heroic, Level, Wild, Poison }

    public enum Item { Strength, Agility, Magic }

    public enum Beneficiary { Self, Partner, SelfOrPartner }

    public enum EffectPriority { Normal, Low }

    /// <summary>
    /// SufferingConsequences and PerilPayment are used when consequences and peril options spend
    /// time.
    /// </summary>
    public enum SpendTimeReason { Explore, Effect, SufferingConsequences, PerilPayment }

    public enum AskType
    {
        ChallengeBoxValueIsAdjusted,
        DieValuesCanBeIncreased,
        DiceCanBeRerolled,
        PoisonTokenIsRemovedWhenResistingPoison,
        AmountOfDamageHealed,
        ChallengeBoxIsArmor,
        HeroesMustSplitDamageEqually,
        ChallengeBoxDiceCapacity,
        AmountOfDamageAdjustments,
        AmountOfTimeAdjustments
    }

    public enum Difficulty { Easy, Normal, PointZero, PointOne, PointTwo, PointFearless }

    public enum MoveDieReason
    {
        Effect,
        ResistPoison,
        ReturningToOutOfGame,
        AddToCurrentSupply,
        HeroicFeatStorage,
        HeroInventoryEquipItem,
        HeroInventory,
        EquipItemDieToHero,
        EquipSidekickDie,
        ReturnBossDieFromChallengeBox,
        ShowFateDie,
        Generate,
        PlaceOnChallenge,
        RemoveFromAllPoolsAndSupply,
        ReturnDieToHero,
        Discard
    }

    public enum RollDiceReason { Effect, ResistPoison, Encounter }

    /// <summary>
    /// Tells a card selection why it asks, as stored on SelectCardActivation.
    /// </summary>
    public enum SelectCardsReason { DiscardingDoor, HeroToHeal, HeroToRollDice, DoorToOpen, HeroToTakeDamage, HeroToTakeLoot }

    public enum TakeDamageReason { StairsTokens, Poison, Consequences }

    /// <summary>
    /// LoseHeroesDefeated ends the game once any hero's wounds reach their health.
    /// </summary>
    public enum EndingResult { LoseHeroesDefeated, LostGame, WonGame }

    /// <summary>
    /// EndEncounter and HeroicFeat tag the continue choices of the dice-placing and prowess states.
    /// </summary>
    public enum ContinueReason { EndEncounter, DontAddDoor, DontConvertToPotion, StayOnFloor, HeroicFeat, PotionUse }

    public enum LootType { Item, Skill, ExperiencePoints }

    public enum NumberType { All, Exactly, Dynamic }

    public enum ConditionType { UsePotion }

    public enum ChildEffectPolicy { ParentCallsChild, ParentOrChild }

    public enum ActionTiming { After }

    public enum EncounterType { Foe, Peril, Boss }

    public enum MovePoisonTokensReason { Poison, RemoveFromHero, StartFresh }

    /// <summary>
    /// Its single member is the reason stored on a skill selection.
    /// </summary>
    public enum SelectSkillReason { UseSkillWithoutPaying }

    public enum SelectChallengeBoxReason { ChangeDiceCapacity, PlaceDie }

    /// <summary>
    /// ChallengeBox is the type a challenge box model gives itself.
    /// </summary>
    public enum LocationType { GeneralSupply, OutOfGame, Deck, Discard, DoorArea, ExperiencePoints, DicePool, HeroInventory, Skills, Tokens, HeroicFeatStorage, ChallengeBox, BossDie }

    public enum TalentType { Basic, BasicSkill, Skill }

    public enum CheckboxColor { Green }

    /// <summary>
    /// The decks whose encounters a game's dungeon deck is built from.
    /// </summary>
    public enum DeckType { BaseGame, ForestOfShadows }
}
