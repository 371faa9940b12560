/*
 * Drives the game engine through whole encounters to check what skills, heroic feats, potions and
 * dungeon rules do to dice, wounds, time, tokens and challenge boxes. Each test builds a game from
 * a dungeon and heroes. It then alternates direct actions on the GameController with answers to
 * the activations the controller leaves pending: rolls, selections, continues, and skill or potion
 * uses. The helpers at the top find those activations by type and take the first one, hand over
 * dice with chosen faces through Give, and pick effect choices by index. Most tests therefore
 * depend on the engine listing its choices in a fixed order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Handelabra.OneDeckDungeon.Engine;
using Handelabra.OneDeckDungeon.Engine.Controller;
using Handelabra.OneDeckDungeon.Engine.Model;
using Xunit;

public class EffectTests
{
    /// <summary>
    /// The tests treat the first hero named as gc.OnePlayerHero and the last as
    /// HeroCardControllers.Last().
    /// </summary>
    internal static GameController NewGame(string dungeon, params string[] heroes) => EngineCoreTests.NewGame(dungeon, heroes);
    /// <summary>
    /// First throws when no encounter card has the identifier, so a misspelt name fails the test at
    /// this call.
    /// </summary>
    internal static EncounterCardController Card(GameController gc, string identifier) => gc.EncounterCardControllers.First(e => e.Identifier == identifier);
    /// <summary>
    /// Takes the first pending activation of the type; First throws when there is none, so each
    /// call also checks that such a choice is waiting.
    /// </summary>
    internal static T Pending<T>(GameController gc) where T : Activation => gc.Activations.OfType<T>().First();
    /// <summary>
    /// Runs a gain-skill action for the hero with the named encounter card directly, so that card's
    /// skill is on offer without the card being fought.
    /// </summary>
    internal static void Learn(GameController gc, HeroCardController hero, string encounter) => gc.DoAction(new GainSkillAction(gc, gc.Game, gc, hero, Card(gc, encounter)));

    /// <summary>
    /// Enters the room and rolls, on to placing dice.
    /// </summary>
    internal static void Fight(GameController gc, string encounter)
    {
        gc.DoAction(new EnterRoomAction(gc, gc.Game, gc, Card(gc, encounter)));
        EngineCoreTests.RunFrom(gc, StateType.BeforeEncounter);
        RollAll(gc);
    }

    internal static void RollAll(GameController gc)
    {
        // Each Proceed is expected to settle its roll; any roll raised while settling another is
        // picked up on a later pass of the loop.
        while (gc.Activations.OfType<RollDiceActivation>().Any())
        {
            Pending<RollDiceActivation>(gc).Proceed();
        }
    }

    /// <summary>
    /// Enters the pit trap, chooses its agility option and rolls.
    /// </summary>
    internal static void LeapOverThePitTrap(GameController gc)
    {
        gc.DoAction(new EnterRoomAction(gc, gc.Game, gc, Card(gc, "PitTrap")));
        EngineCoreTests.RunFrom(gc, StateType.BeforeEncounter);
        var peril = Pending<PerilOptionsActivation>(gc);
        // Relies on the agility option being listed last among the pit trap's peril options.
        peril.GiveInfo(peril.PerilController.PerilOptionControllers.Last());
        peril.Proceed();
        RollAll(gc);
    }

    internal static Die Give(GameController gc, HeroCardController hero, DieType dieType, int value)
    {
        // Takes a die of the wanted type from the general supply and sets its face after the move,
        // so a test can pay with an exact value; the supply must still hold a die of that type.
        var die = gc.GeneralSupply.FindDieAtLocation(d => d.IsDieType(dieType));
        gc.MoveDie(die, hero.DicePool, MoveDieReason.Generate);
        die.CurrentValue = value;
        return die;
    }

    internal static void Use(GameController gc, string skill, Die? payment = null)
    {
        // Picks the skill by identifier among all skill activations; First throws if no hero has
        // that skill on offer.
        var activation = gc.Activations.OfType<SkillActivation>().First(a => a.SkillController.Identifier == skill);
        if (payment != null)
        {
            // Handed over only when a payment is passed; Sneak is used without one.
            activation.GiveInfo(payment);
        }
        activation.Proceed();
    }

    internal static void Choose(GameController gc, int choice)
    {
        var select = Pending<SelectEffectActivation>(gc);
        // choice is a zero-based index into EffectChoices, in the order the engine offers them: in
        // the dice-gaining test, 2 picks the third offer, {Magic}4.
        select.GiveInfo(select.EffectChoices.ElementAt(choice));
        select.Proceed();
    }

    [Fact]
    public void CleaveLowersArmorBoxesUntilTheEncounterEnds()
    {
        var gc = NewGame("DragonsCave", "Warrior");
        Fight(gc, "Skeleton");
        // The boxes are captured now so that the same objects can be read both while Cleave lasts
        // and after the encounter ends.
        var boxes = gc.ActiveChallengeBoxesForCurrentChallenge.ToList();
        Use(gc, "Cleave", Give(gc, gc.OnePlayerHero, DieType.Strength, 1));
        Assert.Equal(new int?[] { 4, 4 }, boxes.Select(b => b.BoxValue));
        // The strength 1 given as payment is no longer in the pool once Cleave is used.
        Assert.DoesNotContain(gc.OnePlayerHero.DicePool.Dice, d => d.IsStrength() && d.CurrentValue == 1);

        Pending<ContinueActivation>(gc).Proceed();
        Pending<ClaimLootActivation>(gc).Proceed();
        // After continuing and claiming the loot the first box reads 5 again, so Cleave had
        // lowered it from 5 to 4 only for the encounter; the second box stays at 4 throughout.
        Assert.Equal(new int?[] { 5, 4 }, boxes.Select(b => b.BoxValue));
    }

    [Fact]
    public void AdjustmentsPickTheirBoxesByArmorAndMultiBox()
    {
        var gc = NewGame("DragonsCave", "Warrior");
        Fight(gc, "Ogre");
        // The two controllers differ only in their fourth argument, and both adjust by 2; the test
        // checks their combined result on the Ogre's boxes, not each one's share.
        var multi = new AdjustChallengeBoxValuesEffectController(gc, new Effect(), 2, false, true);
        var both = new AdjustChallengeBoxValuesEffectController(gc, new Effect(), 2, true, true);
        multi.DoEffect();
        both.DoEffect();
        Assert.Equal(new int?[] { 12, 4 }, gc.ActiveChallengeBoxesForCurrentChallenge.Select(b => b.BoxValue));
    }

    [Fact]
    public void FlamesStopRerollsWhileItsFoeIsFought()
    {
        var gc = NewGame("DragonsCave", "Warrior");
        Fight(gc, "Wraith");
        var rolled = gc.DiceInDicePools.Select(d => d.CurrentValue).ToList();
        // Rolling every pooled die while the Wraith is fought must leave each value unchanged; the
        // lists are compared element by element in pool order.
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
        // With one open door, Sneak discards it without a selection, and the skill is disabled
        // afterwards.
        Use(gc, "Sneak");
        Assert.Equal(1, gc.Discard.NumberOfCards);
        Assert.False(Pending<SkillActivation>(gc).IsEnabled);

        gc = NewGame("DragonsCave", "Rogue");
        gc.StartGame();
        SelectCardActivation OpenTwoDoorsAndSneak()
        {
            gc.Explore();
            // ToList fixes the two top doors before any is opened, so opening one cannot change
            // which cards the loop goes through.
            gc.DoorArea.CardControllers.Take(2).ToList().ForEach(door => gc.DoAction(new OpenDoorAction(gc, gc.Game, gc, door.ToEncounter())));
            EngineCoreTests.RunFrom(gc, StateType.ChooseDungeonOption);
            Use(gc, "Sneak");
            // With two open doors, Sneak raises a choice of which door to discard; Single also
            // checks that only one such choice is pending.
            return gc.Activations.OfType<SelectCardActivation>().Single(a => a.SelectCardsReason == SelectCardsReason.DiscardingDoor);
        }
        // The first floor's choice is left at its default; what counts is that Sneak was used
        // before the descent.
        OpenTwoDoorsAndSneak().Proceed();
        gc.DoAction(new DescendAction(gc, gc.Game, gc));
        // After the descent Sneak is offered again, which shows the once-a-floor rule, and this
        // time its choice lists both open doors.
        var select = OpenTwoDoorsAndSneak();
        Assert.Equal(2, select.CardChoices.Count());
        select.GiveInfo(select.CardChoices.Last());
        select.Proceed();
        // The door chosen, the last one offered, ends on top of the discard.
        Assert.Same(select.CardChoices.Last(), gc.Discard.TopCard);
    }

    [Fact]
    public void BanishEndsTheEncounterWithoutLoot()
    {
        var gc = NewGame("DragonsCave", "Mage");
        Learn(gc, gc.OnePlayerHero, "Wraith");
        // states collects the states the game passes through from here on, and the last two
        // asserts read it.
        var states = EngineCoreTests.Track(gc);
        Fight(gc, "Goblin");
        Use(gc, "Banish", gc.OnePlayerHero.DicePool.FindMagicDice().First());
        Assert.Same(Card(gc, "Goblin"), gc.Discard.TopCard);
        Assert.Empty(gc.DiceInDicePools);
        Assert.Contains(StateType.EndOfEncounter, states);
        // An encounter that reaches EndOfEncounter but never Loot is how the test tells a banish
        // apart from a defeated foe.
        Assert.DoesNotContain(StateType.Loot, states);
    }

    [Fact]
    public void LingeringVenomKeepsThePoisonTokenOfAFailedResist()
    {
        var gc = NewGame("PhoenixsDen", "Witch");
        // Six poison tokens are moved onto the Witch, with a null source, before the resist is
        // run.
        gc.MovePoisonTokens(null, gc.OnePlayerHero.Tokens, 6, MovePoisonTokensReason.Poison);
        EngineCoreTests.RunFrom(gc, StateType.ResistPoison);
        Pending<RollDiceActivation>(gc).Proceed();
        // After one resist roll the Witch has one wound and still holds all six tokens.
        Assert.Equal(6, gc.OnePlayerHero.NumberOfPoisonTokens);
        Assert.Equal(1, gc.OnePlayerHero.Wounds);
    }

    [Fact]
    public void ThePoisonDieRollsAfreshForEachResistWhereDiceCannotBeRerolled()
    {
        var gc = NewGame("CinderPlains", "Paladin");
        gc.DoAction(new DescendAction(gc, gc.Game, gc));
        // The queue hands out fixed poison faces in order, 1 and then 6, one per roll; the end
        // state, one wound and one token left of the three, is checked only after both resists.
        gc.Game.FixedDiceValues[DieType.Poison] = new Queue<int>(new[] { 1, 6 });
        gc.MovePoisonTokens(null, gc.OnePlayerHero.Tokens, 3, MovePoisonTokensReason.Poison);
        for (int resist = 0; resist < 2; resist++)
        {
            EngineCoreTests.RunFrom(gc, StateType.ResistPoison);
            Pending<RollDiceActivation>(gc).Proceed();
        }
        Assert.Equal((1, 1), (gc.OnePlayerHero.Wounds, gc.OnePlayerHero.NumberOfPoisonTokens));
    }

    [Fact]
    public void GainingDiceFixedChosenPaidWoundedForAPartnerOrOnArmor()
    {
        var gc = NewGame("DragonsCave", "Warrior", "Paladin");
        var (warrior, paladin) = (gc.OnePlayerHero, gc.HeroCardControllers.Last());
        foreach (var encounter in new[] { "Goblin", "Bandit", "RunicDoor", "PitTrap", "Skeleton" })
        {
            // The five cards are learned so that the skills used below are on offer.
            Learn(gc, warrior, encounter);
        }
        Fight(gc, "Skeleton");
        Use(gc, "Bolster", Give(gc, warrior, DieType.Magic, 1));
        // Bolster, paid with a magic 1, leaves a strength die showing 5 in the pool.
        Assert.Contains(warrior.DicePool.Dice, d => d.IsStrength() && d.CurrentValue == 5);

        Use(gc, "Ambush", Give(gc, warrior, DieType.Agility, 1));
        // Ambush, paid with an agility 1, offers one die of each of the four types showing 4, in
        // this order.
        Assert.Equal(new[] { "{Strength}[b]4[/b]", "{Agility}[b]4[/b]", "{Magic}[b]4[/b]", "{Heroic}[b]4[/b]" }, Pending<SelectEffectActivation>(gc).EffectChoices.Select(c => c.OutputString));
        Choose(gc, 2);
        Assert.Contains(warrior.DicePool.Dice, d => d.IsMagic() && d.CurrentValue == 4);

        Use(gc, "Empower", Give(gc, warrior, DieType.Magic, 5));
        // Empower, paid with a magic 5, gives a heroic die showing 5.
        Assert.Contains(warrior.DicePool.Dice, d => d.IsHeroic() && d.CurrentValue == 5);

        Use(gc, "Teamwork", Give(gc, warrior, DieType.Agility, 1));
        // Teamwork's gain lands in the Paladin's pool, not in the pool of the Warrior who paid for
        // it.
        Assert.Contains(paladin.DicePool.Dice, d => d.IsAgility() && d.CurrentValue == 4);

        var armor = gc.ActiveChallengeBoxesForCurrentChallenge.First(b => b.IsArmor);
        Use(gc, "ShieldBash", Give(gc, warrior, DieType.Strength, 1));
        // ShieldBash places a die showing 3 straight onto the Skeleton's first armor box, which
        // then holds only that die.
        Assert.Equal(3, armor.Dice.Single().CurrentValue);
    }

    [Fact]
    public void GainingOneOfTwoTypesOffersATypeTheSupplyLacksOnlyWhenTheOwnerCanDiscardOneOfIt()
    {
        var gc = NewGame("DragonsCave", "Warrior");
        var warrior = gc.OnePlayerHero;
        // The effect is read from JSON: gain exactly one die, either a strength 3 or a magic 3.
        // Create's result is taken as not null.
        var gain = EffectController.Create(gc, JsonSerializer.Deserialize<Effect>("{\"Controller\":\"GainDiceEffect\",\"dieCombosToGain\":[{\"DieType\":\"Strength\","
            + "\"DieValue\":3},{\"DieType\":\"Magic\",\"DieValue\":3}],\"quantity\":{\"NumberType\":\"Exactly\",\"MaximumNumber\":1}}", Content.Options), warrior)!;
        // Moving every magic die from the supply to the Warrior leaves the supply without magic
        // dice, while the Warrior holds magic dice he could discard.
        gc.MoveDice(gc.GeneralSupply.FindMagicDice().ToList(), warrior.DicePool, MoveDieReason.Effect);
        gain.DoEffect();
        // Picking the magic option, index 1, while the supply has none first asks for a die to
        // discard, and the first die offered is given.
        Choose(gc, 1);
        var discard = Pending<SelectDiceActivation>(gc);
        discard.GiveInfo(discard.DiceChoices.Take(1));
        discard.Proceed();
        Assert.Contains(warrior.DicePool.Dice, d => d.IsMagic() && d.CurrentValue == 3);

        // With the Warrior's magic dice sent out of the game he has none to discard, so the magic
        // option drops out; only one option is left, and no choice is offered at all.
        gc.MoveDice(warrior.DicePool.FindMagicDice().ToList(), gc.OutOfGame, MoveDieReason.Effect);
        Give(gc, warrior, DieType.Strength, 1);
        gain.DoEffect();
        Assert.DoesNotContain(gc.Activations, a => a is SelectEffectActivation);
    }

    [Fact]
    public void AGainOfOneOfSeveralGainsTheLoneDieThatCanBeHadAndAWoundsDieOnce()
    {
        var gc = NewGame("DragonsCave", "Warrior");
        var warrior = gc.OnePlayerHero;
        Learn(gc, warrior, "Bandit");
        Fight(gc, "Goblin");
        var payment = Give(gc, warrior, DieType.Agility, 1);
        // Emptying the whole supply leaves the paid agility die as the only die Ambush could give.
        gc.MoveDice(gc.GeneralSupply.Dice.ToList(), gc.OutOfGame, MoveDieReason.Effect);
        Use(gc, "Ambush", payment);
        // The payment die itself comes back into the pool, now showing 4.
        Assert.Equal(4, payment.CurrentValue);
        Assert.Contains(payment, warrior.DicePool.Dice);

        gc = NewGame("PhoenixsDen", "Fanatic");
        Fight(gc, "Wolf");
        gc.TakeDamage(gc.OnePlayerHero, 2, TakeDamageReason.Poison);
        // With two wounds, Zeal is expected to add exactly one heroic die, not one per wound.
        Use(gc, "Zeal", Give(gc, gc.OnePlayerHero, DieType.Strength, 1));
        Assert.Single(gc.OnePlayerHero.DicePool.FindHeroicDice());
    }

    [Fact]
    public void ZealGainsADieShowingTheWoundsOrRollsItsChildUnwounded()
    {
        var gc = NewGame("PhoenixsDen", "Fanatic");
        var fanatic = gc.OnePlayerHero;
        Fight(gc, "Wolf");
        Use(gc, "Zeal", Give(gc, fanatic, DieType.Strength, 1));
        // Unwounded, Zeal leaves exactly one roll pending instead of giving a die with a set face.
        Assert.Single(gc.Activations.OfType<RollDiceActivation>());

        gc.TakeDamage(fanatic, 2, TakeDamageReason.Poison);
        Use(gc, "Zeal", Give(gc, fanatic, DieType.Strength, 1));
        // After two wounds, the second use gives a heroic die showing 2, the wound count.
        Assert.Contains(fanatic.DicePool.Dice, d => d.IsHeroic() && d.CurrentValue == 2);
    }

    [Fact]
    public void ShieldBashNeedsAnArmorBox()
    {
        var gc = NewGame("DragonsCave", "Warrior");
        Learn(gc, gc.OnePlayerHero, "Skeleton");
        Fight(gc, "Goblin");
        // Against the Goblin, ShieldBash is not offered at all rather than merely disabled; the
        // Skeleton in the dice-gaining test has an armor box for it.
        Assert.DoesNotContain(gc.Activations, a => a is SkillActivation s && s.SkillController.Identifier == "ShieldBash");
    }

    [Fact]
    public void HealingAtOnceWhenAPotionIsUsedAndByChoice()
    {
        var gc = NewGame("DragonsCave", "Paladin");
        var paladin = gc.OnePlayerHero;
        gc.TakeDamage(paladin, 5, TakeDamageReason.Poison);
        gc.AdjustPotionTokens(1);
        // Elixir is added to the active potions beside Healing, the potion drunk below.
        gc.Game.ActivePotions.Add(gc.Game.Potions.First(p => p.Identifier == "Elixir"));
        Fight(gc, "Goblin");
        Use(gc, "LayOnHands", Give(gc, paladin, DieType.Magic, 1));
        // LayOnHands takes the Paladin's wounds from 5 to 4, and the Healing potion then takes
        // them from 4 to 1.
        Assert.Equal(4, paladin.Wounds);
        gc.Activations.OfType<PotionActivation>().First(p => p.PotionController.Identifier == "Healing").Proceed();
        Assert.Equal(1, paladin.Wounds);

        gc = NewGame("DragonsCave", "Warrior", "Paladin");
        gc.HeroCardControllers.ToList().ForEach(h => gc.TakeDamage(h, 2, TakeDamageReason.Poison));
        gc.AdjustPotionTokens(1);
        Fight(gc, "Goblin");
        Pending<PotionActivation>(gc).Proceed();
        var select = Pending<SelectCardActivation>(gc);
        // With two wounded heroes, the potion first asks which hero to heal; the last hero, the
        // Paladin, is chosen and ends with no wounds, while the Warrior keeps both of his.
        Assert.Equal(SelectCardsReason.HeroToHeal, select.SelectCardsReason);
        select.GiveInfo(select.CardChoices.Last());
        select.Proceed();
        Assert.Equal(new[] { 2, 0 }, gc.HeroCardControllers.Select(h => h.Wounds));
    }

    [Fact]
    public void ShadowstepIgnoresArmorUntilDicePlacingEnds()
    {
        var gc = NewGame("DragonsCave", "Caliana");
        Fight(gc, "Skeleton");
        var armor = gc.ActiveChallengeBoxesForCurrentChallenge.First();
        Use(gc, "Shadowstep", Give(gc, gc.OnePlayerHero, DieType.Agility, 1));
        Assert.False(armor.IsArmor);
        Pending<ContinueActivation>(gc).Proceed();
        // Continuing past dice placing gives the first box its armor back.
        Assert.True(armor.IsArmor);
    }

    [Fact]
    public void PackTacticsLetsThePartyChooseWhoTakesTheDamage()
    {
        var gc = NewGame("PhoenixsDen", "Warrior", "Mage");
        Assert.True(gc.ShouldSplitDamageEqually());
        Learn(gc, gc.OnePlayerHero, "Wolf");
        Assert.False(gc.ShouldSplitDamageEqually());
        // Three damage then raises a choice of hero; the first hero takes all three and the second
        // takes none.
        gc.DealDamage(3);
        var select = Pending<SelectCardActivation>(gc);
        select.GiveInfo(select.CardChoices.First());
        select.Proceed();
        Assert.Equal(new[] { 3, 0 }, gc.HeroCardControllers.Select(h => h.Wounds));
    }

    [Fact]
    public void SureFootingPreventsTheFirstStairsWoundEachFloor()
    {
        var gc = NewGame("DragonsCave", "Warrior");
        Learn(gc, gc.OnePlayerHero, "Spider");
        // On the first floor an overspend of 2 time leaves 1 wound; after the descent, an
        // overspend of 1 leaves the count at 1, because the new floor's first stairs wound is
        // prevented.
        gc.SpendTime(gc.TimeRemaining + 2, SpendTimeReason.PerilPayment);
        Assert.Equal(1, gc.OnePlayerHero.Wounds);
        gc.DoAction(new DescendAction(gc, gc.Game, gc));
        gc.SpendTime(gc.TimeRemaining + 1, SpendTimeReason.PerilPayment);
        Assert.Equal(1, gc.OnePlayerHero.Wounds);
    }

    [Fact]
    public void SmashRollsFixedDiceDiscardingFirstWhenTheSupplyIsShort()
    {
        var gc = NewGame("DragonsCave", "Warrior");
        var warrior = gc.OnePlayerHero;
        Learn(gc, warrior, "Ogre");
        Fight(gc, "Goblin");
        // Strength dice are counted before the paying die is given, so the later check compares
        // against the pool as it was before Give and Smash.
        int strength = warrior.DicePool.FindStrengthDice().Count();
        Use(gc, "Smash", Give(gc, warrior, DieType.Strength, 1));
        Assert.Equal(2, Pending<RollDiceActivation>(gc).DiceToRoll.Count(d => d.IsStrength()));
        Pending<RollDiceActivation>(gc).Proceed();
        Assert.Equal(strength + 2, warrior.DicePool.FindStrengthDice().Count(d => d.HasCurrentValue));

        // With no strength dice left in the supply, Smash first asks to discard at most one die,
        // and only then offers its roll of two.
        gc.MoveDice(gc.GeneralSupply.FindStrengthDice(), gc.OutOfGame, MoveDieReason.Effect);
        Use(gc, "Smash", warrior.DicePool.FindStrengthDice().First());
        var discard = Pending<SelectDiceActivation>(gc);
        Assert.Equal(1, discard.MaximumNumber);
        discard.GiveInfo(discard.DiceChoices.Take(1));
        discard.Proceed();
        Assert.Equal(2, Pending<RollDiceActivation>(gc).DiceToRoll.Count());
    }

    [Fact]
    public void SmashRollsItsDiceOnceWithTwoHeroes()
    {
        var gc = NewGame("DragonsCave", "Warrior", "Paladin");
        Learn(gc, gc.OnePlayerHero, "Ogre");
        Fight(gc, "Goblin");
        int rolls = 0;
        // Counts every RollDiceAction the controller performs from here on; with two heroes there
        // must still be a single roll.
        gc.ActionPerformed += a => rolls += a is RollDiceAction ? 1 : 0;
        Use(gc, "Smash", gc.OnePlayerHero.DicePool.FindStrengthDice().First());
        Pending<RollDiceActivation>(gc).Proceed();
        Assert.Equal(1, rolls);
    }

    [Fact]
    public void ChannelRollsAsManyDiceAsTheMagicPaid()
    {
        var gc = NewGame("DragonsCave", "Mage");
        var mage = gc.OnePlayerHero;
        Fight(gc, "Goblin");
        int dice = mage.DicePool.NumberOfDice;
        // A magic 2 as payment leads to two effect choices, one per pip, answered with indexes 0
        // and 1 before the roll.
        Use(gc, "Channel", Give(gc, mage, DieType.Magic, 2));
        Choose(gc, 0);
        Choose(gc, 1);
        Pending<RollDiceActivation>(gc).Proceed();
        // Two dice are added in all, and every die in the pool shows a value after the roll.
        Assert.Equal(dice + 2, mage.DicePool.NumberOfDice);
        Assert.All(mage.DicePool.Dice, d => Assert.True(d.HasCurrentValue));
    }

    [Fact]
    public void SmashAndTheGiantPotionAreLimitedInAPerilOfAnotherType()
    {
        var gc = NewGame("DragonsCave", "Warrior");
        Learn(gc, gc.OnePlayerHero, "Ogre");
        gc.AdjustPotionTokens(1);
        gc.Game.ActivePotions.Add(gc.Game.Potions.First(p => p.Identifier == "Giant"));
        LeapOverThePitTrap(gc);
        Assert.DoesNotContain(gc.DiceInDicePools, d => d.IsStrength());
        Give(gc, gc.OnePlayerHero, DieType.Strength, 1);
        // Activations are refreshed after the direct Give so that Smash's IsEnabled is judged with
        // a strength die in the pool; it stays disabled in this agility peril.
        gc.UpdateActivations();
        Assert.False(gc.Activations.OfType<SkillActivation>().First(a => a.SkillController.Identifier == "Smash").IsEnabled);

        // All supply strength dice but one are removed before the Giant potion is drunk; its dice
        // selection proceeds as offered, and after rolling only one strength die is in the pools.
        gc.MoveDice(gc.GeneralSupply.FindStrengthDice().Skip(1).ToList(), gc.OutOfGame, MoveDieReason.Effect);
        gc.Activations.OfType<PotionActivation>().First(p => p.PotionController.Identifier == "Giant").Proceed();
        Pending<SelectDiceActivation>(gc).Proceed();
        RollAll(gc);
        Assert.Single(gc.DiceInDicePools, d => d.IsStrength());
    }

    [Fact]
    public void AimLetsAChosenSingleBoxTakeTwoDice()
    {
        var gc = NewGame("DragonsCave", "Archer");
        Fight(gc, "Goblin");
        Use(gc, "Aim", Give(gc, gc.OnePlayerHero, DieType.Agility, 1));
        var select = Pending<SelectChallengeBoxActivation>(gc);
        select.GiveInfo(select.ChallengeBoxChoices.Last());
        select.Proceed();
        // Choosing the last box raises its capacity to two dice, while the other box stays at one.
        Assert.Equal(new[] { 1, 2 }, gc.ActiveChallengeBoxesForCurrentChallenge.Select(b => b.DiceCapacity));
    }

    [Fact]
    public void HexUsesAnotherSkillWithoutPayingThenHeals()
    {
        var gc = NewGame("PhoenixsDen", "Witch");
        var witch = gc.OnePlayerHero;
        Learn(gc, witch, "Treant");
        gc.TakeDamage(witch, 3, TakeDamageReason.Poison);
        Fight(gc, "Goblin");
        Use(gc, "Hex", Give(gc, witch, DieType.Magic, 1));
        var select = Pending<SelectSkillActivation>(gc);
        // With a magic 1 paid, Hex offers only StandFirm; using StandFirm through Hex needs no
        // payment of its own and takes the Witch from 3 wounds to 0.
        Assert.Equal(new[] { "StandFirm" }, select.SkillChoices.Select(s => s.Identifier));
        select.GiveInfo(select.SkillChoices.First(s => s.Identifier == "StandFirm"));
        select.Proceed();
        Assert.Equal(0, witch.Wounds);
        // StandFirm's own activation is gone afterwards.
        Assert.DoesNotContain(gc.Activations, a => a is SkillActivation s && s.SkillController.Identifier == "StandFirm");
    }

    [Fact]
    public void StorageFeatsStoreAHeroicDieAfterTheActionsTheyWatch()
    {
        var gc = NewGame("DragonsCave", "Paladin", "Mage");
        var (paladin, mage) = (gc.OnePlayerHero, gc.HeroCardControllers.Last());
        gc.DoAction(new GainExperiencePointsAction(gc, gc.Game, gc, Card(gc, "Goblin")));
        gc.Explore();
        gc.DoAction(new FleeAction(gc, gc.Game, gc, Card(gc, "Skeleton")));
        // After gaining experience from the Goblin, exploring and fleeing the Skeleton, the
        // Paladin stores one heroic die and the Mage stores two.
        Assert.Equal(new[] { 1, 2 }, new[] { paladin, mage }.Select(h => h.HeroicFeatStorage.FindHeroicDice().Count()));

        gc = NewGame("DragonsCave", "Warrior", "Rogue");
        var (warrior, rogue) = (gc.OnePlayerHero, gc.HeroCardControllers.Last());
        gc.DoAction(new OpenDoorAction(gc, gc.Game, gc, Card(gc, "Goblin")));
        gc.DoAction(new OpenDoorAction(gc, gc.Game, gc, Card(gc, "Bandit")));
        Fight(gc, "Goblin");
        Pending<ContinueActivation>(gc).Proceed();
        // Opening two doors and finishing the fight against the Goblin leaves one die in each
        // hero's storage.
        Assert.Equal(new[] { 1, 1 }, new[] { warrior, rogue }.Select(h => h.HeroicFeatStorage.NumberOfDice));
    }

    [Fact]
    public void MixRefundsASpentTokenAndItsPotionHealsNothing()
    {
        var gc = NewGame("DragonsCave", "Witch");
        var witch = gc.OnePlayerHero;
        gc.TakeDamage(witch, 3, TakeDamageReason.Poison);
        gc.AdjustPotionTokens(1);
        var healing = gc.ActivePotionControllers.Single();
        // Drinking Healing directly, with false as the last argument, takes the Witch from 3
        // wounds to 1; the spent token moves onto her heroic feat, and the party's count stays at
        // 0.
        gc.DoAction(new UsePotionAction(gc, gc.Game, gc, healing, false));
        Assert.Equal((1, 0, 1), (witch.Wounds, gc.NumberOfPotionTokens, witch.HeroicFeatController.HeroicFeat.PotionTokens));
        EngineCoreTests.RunFrom(gc, StateType.EndOfEncounter);
        // The first potion activation at the end of the encounter spends the feat's token and
        // leaves the wounds at 1.
        Pending<PotionActivation>(gc).Proceed();
        Assert.Equal((1, 0), (witch.Wounds, witch.HeroicFeatController.HeroicFeat.PotionTokens));
    }

    [Fact]
    public void TheElixirIsNotDrunkAloneButHealsBesideAnotherPotion()
    {
        var gc = NewGame("DragonsCave", "Warrior");
        gc.Game.ActivePotions.Add(gc.Game.Potions.First(p => p.Identifier == "Elixir"));
        gc.TakeDamage(gc.OnePlayerHero, 4, TakeDamageReason.Poison);
        gc.AdjustPotionTokens(1);
        Fight(gc, "Goblin");
        // ToDictionary keys the activations by potion identifier and would throw if one potion had
        // two activations.
        var potions = gc.Activations.OfType<PotionActivation>().ToDictionary(p => p.PotionController.Identifier);
        // Elixir alone is off while Healing is on; drinking Healing takes the wounds from 4 to 1.
        Assert.Equal((true, false), (potions["Healing"].IsEnabled, potions["Elixir"].IsEnabled));
        potions["Healing"].Proceed();
        Assert.Equal(1, gc.OnePlayerHero.Wounds);
    }

    [Fact]
    public void ASkillOrFeatIsOffWhileTheChoiceItsEffectRaisedWaits()
    {
        var gc = NewGame("DragonsCave", "Archer");
        Fight(gc, "Goblin");
        // Both activations are kept so that their IsEnabled can be read as the choices come and
        // go.
        var (aim, feat) = (Pending<SkillActivation>(gc), Pending<HeroicFeatActivation>(gc));
        Use(gc, "Aim", Give(gc, gc.OnePlayerHero, DieType.Agility, 1));
        // Aim waits on its box choice, and the feat's first Proceed raises an effect choice; while
        // those wait, both report disabled.
        feat.Proceed();
        Assert.Equal((false, false), (aim.IsEnabled, feat.IsEnabled));
        // A second Proceed on the disabled feat must not raise another choice, so exactly one
        // SelectEffectActivation is pending.
        feat.Proceed();
        Assert.Single(gc.Activations.OfType<SelectEffectActivation>());
        Choose(gc, 0);
        var select = Pending<SelectChallengeBoxActivation>(gc);
        select.GiveInfo(select.ChallengeBoxChoices.Last());
        select.Proceed();
        // Once the effect choice and the box choice are answered, Aim is enabled again.
        Assert.True(aim.IsEnabled);
    }

    [Fact]
    public void OpeningShotSpendsTimeToPlaceAHeroicDie()
    {
        var gc = NewGame("DragonsCave", "Archer");
        Fight(gc, "Ogre");
        int time = gc.TimeRemaining;
        Pending<HeroicFeatActivation>(gc).Proceed();
        Choose(gc, 1);
        // The feat's second option costs 3 time and then offers the Ogre's two boxes; the heroic
        // die placed on the last box shows 6.
        Assert.Equal(time - 3, gc.TimeRemaining);
        var select = Pending<SelectChallengeBoxActivation>(gc);
        Assert.Equal(2, select.ChallengeBoxChoices.Count());
        select.GiveInfo(select.ChallengeBoxChoices.Last());
        select.Proceed();
        Assert.Equal(6, gc.ActiveChallengeBoxesForCurrentChallenge.Last().Dice.Single(d => d.IsHeroic()).CurrentValue);
    }

    [Fact]
    public void TransformationSpendsTimeToRollStrengthOrAgility()
    {
        var gc = NewGame("DragonsCave", "Fanatic");
        Fight(gc, "Goblin");
        int time = gc.TimeRemaining, agility = gc.OnePlayerHero.DicePool.FindAgilityDice().Count();
        Pending<HeroicFeatActivation>(gc).Proceed();
        // Option 1 twice, then a roll, spends 3 time and leaves two more agility dice in the pool.
        Choose(gc, 1);
        Choose(gc, 1);
        Pending<RollDiceActivation>(gc).Proceed();
        Assert.Equal(time - 3, gc.TimeRemaining);
        Assert.Equal(agility + 2, gc.OnePlayerHero.DicePool.FindAgilityDice().Count());

        gc = NewGame("DragonsCave", "Fanatic", "Rogue");
        LeapOverThePitTrap(gc);
        // With two heroes, the feat is picked by identifier; in the agility peril it offers no
        // choice, and its roll adds no strength die.
        gc.Activations.OfType<HeroicFeatActivation>().First(a => a.HeroicFeatController.Identifier == "Transformation").Proceed();
        Assert.DoesNotContain(gc.Activations, a => a is SelectEffectActivation);
        Pending<RollDiceActivation>(gc).Proceed();
        Assert.DoesNotContain(gc.DiceInDicePools, d => d.IsStrength());
    }

    [Fact]
    public void WhimsicalityPreventsWoundsUpToItsCapEachTurnForTime()
    {
        var gc = NewGame("DragonsCave", "Caliana");
        var caliana = gc.OnePlayerHero;
        int time = gc.TimeRemaining;
        gc.TakeDamage(caliana, 2, TakeDamageReason.Consequences);
        // Two damage in the first turn becomes no wound and costs two time.
        Assert.Equal((0, time - 2), (caliana.Wounds, gc.TimeRemaining));
        // Raising the turn number starts a new turn for the cap.
        gc.Game.TurnNumber++;
        gc.TakeDamage(caliana, 3, TakeDamageReason.Consequences);
        Assert.False(gc.IsGameOver);
        gc.TakeDamage(caliana, 1, TakeDamageReason.Consequences);
        // Of the four damage taken in this turn only one ends as a wound, and the game goes on.
        Assert.Equal((1, false), (caliana.Wounds, gc.IsGameOver));
    }
}
