/*
 * Drives the engine's core operations directly on a GameController: spending time, descending
 * floors, exploring, resisting poison, and reading locations, levels and peril options. NewGame
 * builds a seeded controller, with a lone Warrior when no heroes are passed. Track records the
 * target state of every ChangeStateAction the controller performs. RunFrom uses Track to jump
 * straight to a chosen state and let the flow run on, and returns the states it passed through.
 * Tests then check counts on the controller's deck, discard, door area, tokens and journal, so
 * those counts depend on the fixed seed.
 */
using System.Collections.Generic;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine;
using Handelabra.OneDeckDungeon.Engine.Controller;
using Handelabra.OneDeckDungeon.Engine.Model;
using Xunit;

public class EngineCoreTests
{
    /// <summary>
    /// The seed of 7 fixes card order and dice, so the exact counts and positions the tests assert,
    /// such as the Goblin at index 0 of the deck, come out the same on each run.
    /// </summary>
    internal static GameController NewGame(string dungeon = "DragonsCave", params string[] heroes)
    {
        return new GameController(new Game(dungeon, heroes.Length == 0 ? new[] { "Warrior" } : heroes, "Healing") { Seed = 7 });
    }

    internal static List<StateType> Track(GameController gc)
    {
        var states = new List<StateType>();
        // The handler stays attached for the controller's life, so the list keeps growing with
        // later state changes too, not only those from the next call. Actions other than
        // ChangeStateAction are ignored.
        gc.ActionPerformed += a => { if (a is ChangeStateAction c) states.Add(c.ToStateController.StateType); };
        return states;
    }

    internal static List<StateType> RunFrom(GameController gc, StateType stateType)
    {
        // Tracking is attached before the state is set, so the chosen state itself is the first
        // entry, as the expected sequences (starting with Explore or BeforeEncounter) show.
        var states = Track(gc);
        gc.DeactivateAll(true);
        gc.SetNextState(stateType);
        gc.Continue();
        return states;
    }

    [Fact]
    public void SpendingTimeDiscardsAndTimeBeyondTheDeckBecomesStairsTokens()
    {
        var gc = NewGame();
        // The starting time equals the cards in the deck. The asserts that follow show each unit
        // of time moves one card from deck to discard and is logged in one journal entry.
        int cards = gc.TimeRemaining;
        gc.SpendTime(3, SpendTimeReason.PerilPayment);
        Assert.Equal(cards - 3, gc.Deck.NumberOfCards);
        Assert.Equal(3, gc.Discard.NumberOfCards);
        Assert.Equal(3, gc.Journal.Entries.OfType<SpendTimeJournalEntry>().Single().AmountOfTimeSpent);

        // After 3 are spent, cards - 3 remain, so asking for cards - 1 overshoots by 2. The
        // asserts show the overshoot turning into 2 stairs tokens and, for the lone hero, 2
        // wounds.
        gc.SpendTime(cards - 1, SpendTimeReason.SufferingConsequences);
        Assert.True(gc.IsStairsCardVisible);
        Assert.Equal(2, gc.StairsCardController.NumberOfTokens);
        Assert.Equal(2, gc.OnePlayerHero.Wounds);
    }

    [Fact]
    public void DescendingReshufflesBelowFloorThreeThenRevealsTheBoss()
    {
        var gc = NewGame();
        gc.Explore();
        // Exploring and spending 2 time leave cards in the door area and discard, so the asserts
        // after the first descent can show both emptied and every encounter card back in the deck.
        gc.SpendTime(2, SpendTimeReason.PerilPayment);
        gc.DoAction(new DescendAction(gc, gc.Game, gc));
        Assert.Equal(2, gc.CurrentDungeonFloorNumber);
        Assert.Equal(0, gc.DoorArea.NumberOfCards);
        Assert.Equal(0, gc.Discard.NumberOfCards);
        Assert.Equal(gc.Game.EncounterCards.Count, gc.Deck.NumberOfCards);
        Assert.Null(gc.CurrentChallengeController);
        Assert.Equal(StateType.Default, gc.NextStateType);

        gc.DoAction(new DescendAction(gc, gc.Game, gc));
        // Spending one more than remains empties the deck and leaves one stairs token. The descent
        // to floor 4 then clears the tokens, puts every encounter card in the discard instead of
        // the deck, reveals the boss and queues natural prowess.
        gc.SpendTime(gc.TimeRemaining + 1, SpendTimeReason.PerilPayment);
        gc.DoAction(new DescendAction(gc, gc.Game, gc));
        Assert.Equal(4, gc.CurrentDungeonFloorNumber);
        Assert.Equal(0, gc.StairsCardController.NumberOfTokens);
        Assert.Equal(gc.Game.EncounterCards.Count, gc.Discard.NumberOfCards);
        Assert.True(gc.IsCurrentChallengeBoss());
        Assert.Equal(StateType.TriggerNaturalProwess, gc.NextStateType);
    }

    [Fact]
    public void ExploringFillsTheDoorsThenEndsTheTurnOrChecksPoison()
    {
        var gc = NewGame();
        // In DragonsCave exploring runs straight to the end of the turn and the next choice, after
        // 4 cards move from deck to doors.
        Assert.Equal(new[] { StateType.Explore, StateType.EndOfTurn, StateType.ChooseDungeonOption }, RunFrom(gc, StateType.Explore));
        Assert.Equal(4, gc.DoorArea.NumberOfCards);
        Assert.Equal(gc.Game.EncounterCards.Count - 4, gc.Deck.NumberOfCards);

        var forest = NewGame("PhoenixsDen");
        // The same exploration in PhoenixsDen passes through ResistPoison before the turn ends.
        Assert.Equal(new[] { StateType.Explore, StateType.ResistPoison, StateType.EndOfTurn, StateType.ChooseDungeonOption }, RunFrom(forest, StateType.Explore));
    }

    [Fact]
    public void ResistingPoisonRollsThePoisonDieInThePoolAndReturnsIt()
    {
        var gc = NewGame("CinderPlains");
        var hero = gc.OnePlayerHero;
        // Six poison tokens go onto the hero, with null as the source location.
        gc.MovePoisonTokens(null, hero.Tokens, 6, MovePoisonTokensReason.Poison);
        RunFrom(gc, StateType.ResistPoison);
        var roll = gc.Activations.OfType<RollDiceActivation>().Single();
        // While the roll waits, the poison die sits in the hero's pool. Once it is rolled it goes
        // out of game, and in this seeded game costs one wound and one token (6 becomes 5).
        Assert.True(hero.DicePool.HasDie(gc.PoisonDie));

        roll.Proceed();
        Assert.True(gc.OutOfGame.HasDie(gc.PoisonDie));
        Assert.Equal(1, hero.Wounds);
        Assert.Equal(5, hero.NumberOfPoisonTokens);
        Assert.True(gc.IsCurrentState(StateType.ChooseDungeonOption));
    }

    [Fact]
    public void BeforeEncounterPassesToTheStartOfTheEncounter()
    {
        Assert.Equal(new[] { StateType.BeforeEncounter, StateType.StartOfEncounter, StateType.GatherDice }, RunFrom(NewGame(), StateType.BeforeEncounter));
    }

    [Fact]
    public void LocationsLevelsAndPerilOptionsReportWhatTheyHold()
    {
        // Two heroes are passed, but OnePlayerHero is used throughout, and its token location is
        // named after the Warrior.
        var gc = NewGame("DragonsCave", "Warrior", "Mage");
        var goblin = gc.Deck.FindCardControllerAtLocation("Goblin");
        Assert.Equal(0, gc.Deck.IndexOf(goblin));
        Assert.Same(goblin, gc.Deck.GetCardByIndex(0));
        Assert.Equal("Warrior's Tokens", gc.OnePlayerHero.Tokens.Name);
        Assert.Equal("General Supply", gc.GeneralSupply.Name);
        Assert.True(gc.OnePlayerHero.ItemLocation.IsItemLocationOfHero(gc.OnePlayerHero));
        // Heroic dice are subtracted so only the other dice in the general supply are counted.
        Assert.Equal(30, gc.GeneralSupply.NumberOfDice - gc.GeneralSupply.FindHeroicDice().Count());

        var level = gc.FindLevelController(gc.Game.Levels[0]);
        Assert.Equal(1, level.MaximumNumberOfItems);
        // The deck's first two cards, fixed by the seed, give 3 experience points on the first
        // level, so experience is summed from the cards there rather than counted as one per card.
        gc.MoveCards(gc.Deck.CardControllers.Take(2), level.ExperienceLocation);
        Assert.Equal(3, level.CurrentLevelExperiencePoints);

        var pit = gc.Deck.FindEncounterCardControllerAtLocation(e => e.Identifier == "PitTrap").PerilController;
        // The friendly string joins the option's title, its time cost in parentheses and its
        // challenge box.
        Assert.Equal("Climb Out (1 Time) [Strength 8]", pit.PerilOptionControllers.First().ToFriendlyString());
    }
}
