/*
 * Plays whole games by answering the GameController's activations, and checks peril options and
 * checklist carry-over into new games. Play picks one enabled activation per step under a fixed
 * priority, gives it the information it asks for, and proceeds. One set records action types,
 * state names and activation types together, and the winning test checks that set against
 * WholeGame. The peril test reuses helpers from EffectTests and EngineCoreTests. The checklist
 * test saves under a fresh temporary folder and builds Mage games with checklistsByHero to see
 * which skills they start with.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine;
using Handelabra.OneDeckDungeon.Engine.Controller;
using Handelabra.OneDeckDungeon.Engine.Model;
using Xunit;

public class GameTests
{
    /// <summary>
    /// Plays by answering whatever the game asks: flees the first room, places dice, uses each
    /// skill, potion and feat once an encounter, and takes an item, a skill, then experience.
    /// Returns what was performed and proceeded.
    /// </summary>
    internal static HashSet<string> Play(GameController gc)
    {
        // State changes are stored by state name and other actions by class name, so one set can
        // be checked against names of either kind.
        var seen = new HashSet<string>();
        // Skills, potions and feats are added here once taken, so the same activation object is
        // never picked again while it stays offered.
        var used = new HashSet<Activation>();
        gc.ActionPerformed += a => seen.Add(a is ChangeStateAction c ? c.ToStateController.StateType.ToString() : a.GetType().Name);
        gc.StartGame();
        // The 5000-step cap ends the loop even if the game never ends. The tests then fail on
        // their ending asserts.
        for (int step = 0; step < 5000 && !gc.IsGameOver; step++)
        {
            var activations = gc.Activations.Where(a => a.IsEnabled && !used.Contains(a)).ToList();
            // Priority: any non-persistent question other than continue or explore first, then a
            // box some pooled die can fit, then a skill or feat, or a potion only while some hero
            // is wounded, then exploring only when no doors wait, and continue last. The final
            // First() would throw if no continue activation were offered.
            Activation next = activations.FirstOrDefault(a => a is not ContinueActivation && a is not ExploreActivation && !a.IsPersistent)
                ?? activations.OfType<ChallengeBoxActivation>()
                    .FirstOrDefault(b => gc.DiceInDicePools.Any(d => gc.CanDieBePlacedInChallengeBox(d, b.ChallengeBoxController)))
                ?? activations.FirstOrDefault(a => a is SkillActivation || a is HeroicFeatActivation
                    || (a is PotionActivation && gc.HeroCardControllers.Any(h => h.Wounds > 0)))
                ?? activations.FirstOrDefault(a => a is ExploreActivation && gc.DoorArea.NumberOfCards == 0)
                ?? activations.OfType<ContinueActivation>().First();
            switch (next)
            {
                case ChallengeBoxActivation box:
                    // The choice above already found a fitting die for this box, so First finds
                    // one here too.
                    box.PlaceDie(gc.DiceInDicePools.First(d => gc.CanDieBePlacedInChallengeBox(d, box.ChallengeBoxController)));
                    break;
                case SkillActivation skill:
                    used.Add(skill);
                    // Free skills proceed without information. A paid skill is given the first die
                    // of its cost type from its owner's pool, and First would throw if there were
                    // none.
                    if (!skill.SkillController.IsFree)
                    {
                        var dice = skill.SkillController.OwnerHeroCardController.DicePool.Dice;
                        skill.GiveInfo(dice.First(d => d.DieType == skill.SkillController.CostDieType));
                    }
                    break;
                case PotionActivation or HeroicFeatActivation:
                    used.Add(next);
                    break;
                case SelectCardActivation select:
                    select.GiveInfo(select.CardChoices.First());
                    break;
                case SelectEffectActivation select:
                    select.GiveInfo(select.EffectChoices.First());
                    break;
                case SelectChallengeBoxActivation select:
                    select.GiveInfo(select.ChallengeBoxChoices.First());
                    break;
                case SelectDiceActivation select:
                    // Takes up to the allowed number of dice, in the order they are offered.
                    select.GiveInfo(select.DiceChoices.Take(select.MaximumNumber));
                    break;
                case EnterRoomOrFleeActivation enter:
                    // False until a FleeAction has been seen, so the first room is fled and every
                    // later one entered.
                    enter.GiveInfo(seen.Contains("FleeAction"));
                    break;
                case PerilOptionsActivation peril:
                    peril.GiveInfo(peril.PerilController.PerilOptionControllers.First());
                    break;
                case ClaimLootActivation loot:
                    int items = gc.OnePlayerHero.NumberOfItems;
                    // With no items, Item is claimed. With items and no skill gained yet, Skill.
                    // Otherwise ExperiencePoints. For example, the first loot takes an item, the
                    // next a skill, and all later ones experience.
                    loot.GiveInfo(!seen.Contains("GainSkillAction") && items > 0 ? LootType.Skill : items == 0 ? LootType.Item : LootType.ExperiencePoints);
                    break;
            }
            // Activation class names are recorded as well, which is how entries such as
            // ChallengeBoxActivation and HeroicFeatActivation in WholeGame can be seen.
            seen.Add(next.GetType().Name);
            next.Proceed();
        }
        return seen;
    }

    /// <summary>
    /// Every name here must appear somewhere in the winning game, whether as an action, a state or
    /// an activation.
    /// </summary>
    private static readonly string[] WholeGame = { "ExploreAction", "OpenDoorAction", "FleeAction", "EnterRoomAction", "RollDiceAction",
        "ChallengeBoxActivation", "UseSkillAction", "UsePotionAction", "HeroicFeatActivation", "SufferConsequencesAction", "ConfirmNextThreat",
        "GainSkillAction", "GainExperiencePointsAction", "ConvertExperienceToPotionAction", "DescendAction", "RevealDungeonBossAction", "EndOfRound" };

    [Fact]
    public void AGameIsPlayedFromItsStartToAWin()
    {
        // The win, the level reached and the coverage of WholeGame all rest on seed 1 with this
        // Paladin and Warrior party.
        var gc = new GameController(new Game("DragonsCave", new[] { "Paladin", "Warrior" }, "Healing") { Seed = 1 });
        var seen = Play(gc);
        Assert.Equal(EndingResult.WonGame, gc.Game.GameOverEndingResult);
        // Except leaves the names that never appeared, so an empty result means every one was
        // seen.
        Assert.Empty(WholeGame.Except(seen));
        Assert.Equal(4, gc.Game.CurrentLevelNumber);
        Assert.True(gc.OnePlayerHero.NumberOfItems > 0);
    }

    [Fact]
    public void AGameIsLostWhenAHeroFalls()
    {
        // Seed 2 with a lone Warrior leads Play to a loss in which some hero's wounds reach its
        // health.
        var gc = new GameController(new Game("DragonsCave", new[] { "Warrior" }, "Healing") { Seed = 2 });
        Play(gc);
        Assert.Equal(EndingResult.LoseHeroesDefeated, gc.Game.GameOverEndingResult);
        Assert.Contains(gc.HeroCardControllers, h => h.Wounds >= h.Health);
    }

    [Fact]
    public void APerilTakesTheTimeAndDiceOfTheChosenOption()
    {
        var gc = EffectTests.NewGame("DragonsCave", "Warrior");
        // The PitTrap room is entered by action directly, without opening a door first, and the
        // flow then runs from BeforeEncounter to offer the peril options.
        gc.DoAction(new EnterRoomAction(gc, gc.Game, gc, EffectTests.Card(gc, "PitTrap")));
        EngineCoreTests.RunFrom(gc, StateType.BeforeEncounter);
        var peril = EffectTests.Pending<PerilOptionsActivation>(gc);
        Assert.Equal(new[] { "Climb Out", "Leap Over" }, peril.PerilController.PerilOptionControllers.Select(o => o.Title));
        int time = gc.TimeRemaining;
        // Choosing Climb Out costs one time, leaves only strength dice in the pools, and after
        // rolling makes its Strength 8 box the only active one.
        peril.GiveInfo(peril.PerilController.PerilOptionControllers.First());
        peril.Proceed();
        Assert.Equal(time - 1, gc.TimeRemaining);
        Assert.All(gc.DiceInDicePools, d => Assert.True(d.IsStrength()));
        EffectTests.RollAll(gc);
        Assert.Equal("[Strength 8]", gc.ActiveChallengeBoxesForCurrentChallenge.Single().ToString());
    }

    [Fact]
    public void ChecklistTalentsFocusAndBasicSkillGoIntoTheNextGame()
    {
        // Saving goes to a new random temporary folder, so checklists saved by other runs do not
        // affect this one.
        GameSerializer.Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        var controller = new ChecklistController(new Checklist("BaseGameChecklist"), null, null, "Mage");
        var might = controller.Checklist.Focuses.First(f => f.Identifier == "Might");
        var training = controller.Checklist.Focuses.First().Talents.Single(t => t.TalentType == TalentType.BasicSkill);
        var checklists = new Dictionary<string, Checklist> { { "Mage", controller.Checklist } };
        controller.ChooseFocus(might);
        controller.Checklist.SetChosenBasicSkill("Strike");
        // Choosing a focus and setting the basic skill directly is not enough here: a new Mage
        // game still gets no basic skill controller.
        Assert.Null(new GameController(new Game("DragonsCave", new[] { "Mage" }, "Healing", checklistsByHero: checklists)).OnePlayerHero.BasicSkillController);
        controller.Checklist.SetChosenBasicSkill(null);
        // With the basic skill cleared and its talent not yet earned, toggling leaves it null.
        controller.ToggleChosenBasicSkill();
        Assert.Null(controller.Checklist.ChosenBasicSkill);
        // Four rounds of marks on Might's first talent and the basic-skill talent, after which the
        // toggle gives the next game PowerStrike and Strike besides Channel, with Strike owned by
        // the Mage.
        for (int i = 0; i < 4; i++)
        {
            controller.MarkCheckbox(might.Talents.First(), true);
            controller.MarkCheckbox(training, true);
        }
        controller.ToggleChosenBasicSkill();
        var mage = new GameController(new Game("DragonsCave", new[] { "Mage" }, "Healing", checklistsByHero: checklists)).OnePlayerHero;
        Assert.Equal(new[] { "Channel", "PowerStrike", "Strike" }, mage.SkillControllers.Select(s => s.Identifier));
        Assert.Same(mage, mage.BasicSkillController.OwnerHeroCardController);
    }
}
