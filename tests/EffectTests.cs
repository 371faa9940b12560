using System.Linq;
using Handelabra.OneDeckDungeon.Engine;
using Handelabra.OneDeckDungeon.Engine.Controller;
using Handelabra.OneDeckDungeon.Engine.Model;
using Xunit;

public class EffectTests
{
    internal static GameController NewGame(string dungeon, params string[] heroes) => EngineCoreTests.NewGame(dungeon, heroes);
    internal static EncounterCardController Card(GameController gc, string identifier) => gc.EncounterCardControllers.First(e => e.Identifier == identifier);
    internal static T Pending<T>(GameController gc) where T : Activation => gc.Activations.OfType<T>().First();
    internal static void Learn(GameController gc, HeroCardController hero, string encounter) => gc.DoAction(new GainSkillAction(gc, gc.Game, gc, hero, Card(gc, encounter)));

    /// <summary>
    /// Enters the room and rolls, on to placing dice.
    /// </summary>
    internal static void Fight(GameController gc, string encounter)
    {
        gc.DoAction(new EnterRoomAction(gc, gc.Game, gc, Card(gc, encounter)));
        EngineCoreTests.RunFrom(gc, StateType.BeforeEncounter);
        while (gc.Activations.OfType<RollDiceActivation>().Any())
        {
            Pending<RollDiceActivation>(gc).Proceed();
        }
    }

    internal static Die Give(GameController gc, HeroCardController hero, DieType dieType, int value)
    {
        var die = gc.GeneralSupply.FindDieAtLocation(d => d.IsDieType(dieType));
        gc.MoveDie(die, hero.DicePool, MoveDieReason.Generate);
        die.CurrentValue = value;
        return die;
    }

    internal static void Use(GameController gc, string skill, Die? payment = null)
    {
        var activation = gc.Activations.OfType<SkillActivation>().First(a => a.SkillController.Identifier == skill);
        if (payment != null)
        {
            activation.GiveInfo(payment);
        }
        activation.Proceed();
    }

    internal static void Choose(GameController gc, int choice)
    {
        var select = Pending<SelectEffectActivation>(gc);
        select.GiveInfo(select.EffectChoices.ElementAt(choice));
        select.Proceed();
    }

    [Fact]
    public void CleaveLowersArmorBoxesUntilTheEncounterEnds()
    {
        var gc = NewGame("DragonsCave", "Warrior");
        Fight(gc, "Skeleton");
        var boxes = gc.ActiveChallengeBoxesForCurrentChallenge.ToList();
        Use(gc, "Cleave", Give(gc, gc.OnePlayerHero, DieType.Strength, 1));
        Assert.Equal(new int?[] { 4, 4 }, boxes.Select(b => b.BoxValue));
        Assert.DoesNotContain(gc.OnePlayerHero.DicePool.Dice, d => d.IsStrength() && d.CurrentValue == 1);

        Pending<ContinueActivation>(gc).Proceed();
        Pending<ClaimLootActivation>(gc).Proceed();
        Assert.Equal(new int?[] { 5, 4 }, boxes.Select(b => b.BoxValue));
    }

    [Fact]
    public void AdjustmentsPickTheirBoxesByArmorAndMultiBox()
    {
        var gc = NewGame("DragonsCave", "Warrior");
        Fight(gc, "Ogre");
        var multi = new AdjustChallengeBoxValuesEffectController(gc, new Effect(), 2, false, true);
        var both = new AdjustChallengeBoxValuesEffectController(gc, new Effect(), 2, true, true);
        multi.DoEffect();
        both.DoEffect();
        Assert.Equal(new int?[] { 12, 4 }, gc.ActiveChallengeBoxesForCurrentChallenge.Select(b => b.BoxValue));
    }

    [Fact]
    public void DrainAndFlamesStopIncreasesAndRerollsWhileTheirFoeIsFought()
    {
        var gc = NewGame("DragonsCave", "Warrior");
        Assert.Null(gc.AskIfDieValuesCanBeIncreased());
        Fight(gc, "Ogre");
        Assert.False(gc.AskIfDieValuesCanBeIncreased());

        gc = NewGame("DragonsCave", "Warrior");
        Fight(gc, "Wraith");
        var rolled = gc.DiceInDicePools.Select(d => d.CurrentValue).ToList();
        gc.RollDice(new FlowInfo(null, gc.DiceInDicePools));
        Assert.Equal(rolled, gc.DiceInDicePools.Select(d => d.CurrentValue));
    }

    [Fact]
    public void SneakDiscardsAnOpenDoorOnceAFloor()
    {
        var gc = NewGame("DragonsCave", "Rogue");
        gc.StartGame();
        gc.Explore();
        gc.DoAction(new OpenDoorAction(gc, gc.Game, gc, gc.DoorArea.TopCard.ToEncounter()));
        EngineCoreTests.RunFrom(gc, StateType.ChooseDungeonOption);
        Use(gc, "Sneak");
        Assert.Equal(1, gc.Discard.NumberOfCards);
        Assert.False(Pending<SkillActivation>(gc).IsEnabled);

        gc = NewGame("DragonsCave", "Rogue");
        gc.StartGame();
        gc.Explore();
        gc.DoorArea.CardControllers.Take(2).ToList().ForEach(door => gc.DoAction(new OpenDoorAction(gc, gc.Game, gc, door.ToEncounter())));
        EngineCoreTests.RunFrom(gc, StateType.ChooseDungeonOption);
        Use(gc, "Sneak");
        var select = gc.Activations.OfType<SelectCardActivation>().Single(a => a.SelectCardsReason == SelectCardsReason.DiscardingDoor);
        Assert.Equal(2, select.CardChoices.Count());
        select.GiveInfo(select.CardChoices.Last());
        select.Proceed();
        Assert.Same(select.CardChoices.Last(), gc.Discard.TopCard);
    }

    [Fact]
    public void BanishEndsTheEncounterWithoutLoot()
    {
        var gc = NewGame("DragonsCave", "Mage");
        Learn(gc, gc.OnePlayerHero, "Wraith");
        var states = EngineCoreTests.Track(gc);
        Fight(gc, "Goblin");
        Use(gc, "Banish", gc.OnePlayerHero.DicePool.FindMagicDice().First());
        Assert.Same(Card(gc, "Goblin"), gc.Discard.TopCard);
        Assert.Empty(gc.DiceInDicePools);
        Assert.Contains(StateType.EndOfEncounter, states);
        Assert.DoesNotContain(StateType.Loot, states);
    }

    [Fact]
    public void LingeringVenomKeepsThePoisonTokenOfAFailedResist()
    {
        var gc = NewGame("PhoenixsDen", "Witch");
        gc.MovePoisonTokens(null, gc.OnePlayerHero.Tokens, 6, MovePoisonTokensReason.Poison);
        EngineCoreTests.RunFrom(gc, StateType.ResistPoison);
        Pending<RollDiceActivation>(gc).Proceed();
        Assert.Equal(6, gc.OnePlayerHero.NumberOfPoisonTokens);
        Assert.Equal(1, gc.OnePlayerHero.Wounds);
    }
}
