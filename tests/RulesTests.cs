/*
 * Checks single game rules against seeded games built with EffectTests helpers: which dice fit
 * challenge boxes, which dice a box gives back, heroic die conversion, the cost of uncovered
 * boxes, the item limit, and what a turn offers. Most tests fight an encounter to get its active
 * boxes, give a hero dice of a chosen type and value, and then call controller methods or
 * activations directly. They assert the resulting boxes, pools, locations and pending activations.
 */
using System.Linq;
using Handelabra.OneDeckDungeon.Engine;
using Handelabra.OneDeckDungeon.Engine.Controller;
using Handelabra.OneDeckDungeon.Engine.Model;
using Xunit;

public class RulesTests
{
    [Fact]
    public void DiceFitBoxesOfTheirTypeAndValueAndMultiBoxesAddUp()
    {
        var gc = EffectTests.NewGame("DragonsCave", "Warrior");
        EffectTests.Fight(gc, "Ogre");
        // For the Ogre the first active box is the one needing several dice and the last a
        // single-die box.
        var (multi, single) = (gc.ActiveChallengeBoxesForCurrentChallenge.First(), gc.ActiveChallengeBoxesForCurrentChallenge.Last());
        var hero = gc.OnePlayerHero;
        // A Heroic 4 fits the single box where Magic 6 and Agility 3 do not.
        Assert.False(gc.CanDieBePlacedInChallengeBox(EffectTests.Give(gc, hero, DieType.Magic, 6), single));
        Assert.False(gc.CanDieBePlacedInChallengeBox(EffectTests.Give(gc, hero, DieType.Agility, 3), single));
        Assert.True(gc.CanDieBePlacedInChallengeBox(EffectTests.Give(gc, hero, DieType.Heroic, 4), single));
        // Strength 6 alone leaves the multi box uncovered, and adding Strength 4 covers it, so
        // dice placed in one box add up.
        gc.PlaceDie(EffectTests.Give(gc, hero, DieType.Strength, 6), multi);
        Assert.False(multi.IsFullyCovered);
        gc.PlaceDie(EffectTests.Give(gc, hero, DieType.Strength, 4), multi);
        Assert.True(multi.IsFullyCovered);
    }

    [Fact]
    public void ABoxGivesBackOnlyTheDiceThatItsOwnActivationPlaced()
    {
        var gc = EffectTests.NewGame("DragonsCave", "Archer");
        EffectTests.Fight(gc, "Ogre");
        // The Archer's feat, its second choice, and selecting the last box put a die in the single
        // box through the feat rather than through the box's activation.
        EffectTests.Pending<HeroicFeatActivation>(gc).Proceed();
        EffectTests.Choose(gc, 1);
        var select = EffectTests.Pending<SelectChallengeBoxActivation>(gc);
        select.GiveInfo(select.ChallengeBoxChoices.Last());
        select.Proceed();
        var (multi, single) = (gc.ActiveChallengeBoxesForCurrentChallenge.First(), gc.ActiveChallengeBoxesForCurrentChallenge.Last());
        // The box's activation is looked up again on each call rather than kept between calls.
        ChallengeBoxActivation Box(ChallengeBoxController box) => gc.Activations.OfType<ChallengeBoxActivation>().First(a => a.ChallengeBoxController == box);
        void Place(ChallengeBoxController box, Die die) { Box(box).PlaceDie(die); Box(box).Proceed(); }
        void Remove(ChallengeBoxController box, Die die) { Box(box).RemoveDie(die); Box(box).Proceed(); }
        var shot = single.Dice.Single();
        // Removing through the box's activation does not take back the die the feat placed.
        Remove(single, shot);
        Assert.Contains(shot, single.Dice);
        var die = EffectTests.Give(gc, gc.OnePlayerHero, DieType.Strength, 6);
        // A die placed through the box's activation is returned to the hero when removed.
        Place(multi, die);
        Remove(multi, die);
        Assert.Contains(die, gc.OnePlayerHero.DicePool.Dice);
        Place(multi, die);
        EngineCoreTests.RunFrom(gc, StateType.UseSkillsPlaceDice); // as in a boss fight's next round
        Remove(multi, die);
        Assert.Contains(die, multi.Dice);
    }

    [Fact]
    public void TwoDiceOfATypeBecomeAHeroicDieShowingTheLowerValue()
    {
        var gc = EffectTests.NewGame("DragonsCave", "Warrior");
        var hero = gc.OnePlayerHero;
        // A Strength and an Agility die are not combined, so the pool still holds both.
        gc.ConvertDiceToHeroicDie(EffectTests.Give(gc, hero, DieType.Strength, 5), EffectTests.Give(gc, hero, DieType.Agility, 2));
        Assert.Equal(2, hero.DicePool.NumberOfDice);
        gc.ConvertDiceToHeroicDie(EffectTests.Give(gc, hero, DieType.Magic, 5), EffectTests.Give(gc, hero, DieType.Magic, 3));
        // A Magic 5 and a Magic 3 become one heroic die showing 3, the lower value.
        Assert.Equal(3, hero.DicePool.FindHeroicDice().Single().CurrentValue);
    }

    [Fact]
    public void UncoveredBoxesCostWoundsAndTimeAndAPairSplitsTheWounds()
    {
        var gc = EffectTests.NewGame("DragonsCave", "Warrior", "Mage");
        // The Warrior starts with one wound, so the final 2 and 1 show the Ogre's uncovered boxes
        // put one wound on each hero, along with one time.
        gc.TakeDamage(gc.OnePlayerHero, 1, TakeDamageReason.Consequences);
        EffectTests.Fight(gc, "Ogre");
        int time = gc.TimeRemaining;
        gc.DoAction(new SufferConsequencesAction(gc, gc.Game, gc));
        Assert.Equal(time - 1, gc.TimeRemaining);
        Assert.Equal(new[] { 2, 1 }, gc.HeroCardControllers.Select(h => h.Wounds));
    }

    [Fact]
    public void AHeroAtTheItemLimitReplacesAnItemOrDeclinesTheLoot()
    {
        var gc = EffectTests.NewGame("DragonsCave", "Warrior");
        var hero = gc.OnePlayerHero;
        // Two items are already held, so each later item loot asks the hero to replace one or
        // decline.
        gc.MoveCards(new[] { EffectTests.Card(gc, "Goblin"), EffectTests.Card(gc, "Spider") }, hero.ItemLocation);
        foreach (var (encounter, replace) in new[] { ("Ogre", true), ("Slime", false) })
        {
            EffectTests.Fight(gc, encounter);
            EngineCoreTests.RunFrom(gc, StateType.Loot);
            var claim = EffectTests.Pending<ClaimLootActivation>(gc);
            claim.GiveInfo(LootType.Item);
            claim.Proceed();
            var take = EffectTests.Pending<TakeNewLootActivation>(gc);
            if (replace)
            {
                // Replacing the top item sends the Goblin to the discard and keeps the Ogre. When
                // declining, the Slime goes to the discard instead.
                take.GiveInfo(hero.ItemLocation.TopCard);
            }
            take.Proceed();
        }
        Assert.Equal(new[] { "Spider", "Ogre" }, hero.ItemLocation.CardControllers.Select(c => c.Identifier));
        Assert.Equal(new[] { "Goblin", "Slime" }, gc.Discard.CardControllers.Select(c => c.Identifier));
    }

    [Fact]
    public void ATurnOffersTheStairsOnceTheDeckIsSpentAndDoorsOnceTheAreaIsFull()
    {
        var gc = EffectTests.NewGame("DragonsCave", "Warrior");
        // After exploring, the door area is full, so the turn asks for a door to open and offers
        // no exploring.
        gc.Explore();
        EngineCoreTests.RunFrom(gc, StateType.ChooseDungeonOption);
        Assert.Equal(SelectCardsReason.DoorToOpen, EffectTests.Pending<SelectCardActivation>(gc).SelectCardsReason);
        Assert.DoesNotContain(gc.Activations, a => a is ExploreActivation);
        // Spending all remaining time empties the deck, so the next turn offers one descend and a
        // continue that stays on the floor.
        gc.SpendTime(gc.TimeRemaining, SpendTimeReason.PerilPayment);
        EngineCoreTests.RunFrom(gc, StateType.ChooseDungeonOption);
        Assert.Single(gc.Activations.OfType<DescendActivation>());
        Assert.Equal(ContinueReason.StayOnFloor, EffectTests.Pending<ContinueActivation>(gc).ContinueReason);
    }
}
