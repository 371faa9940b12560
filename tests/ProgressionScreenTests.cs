/*
 * Drives the Unity view scenes through ViewTests text commands to check the new-game screen,
 * campaigns, hero checklists, the items grid, the skill test screen, the tutorial and debug setup.
 * Each command list usually ends with "list", and tests search the returned screen text for
 * labels, buttons and scene objects. NewGameScreen resets state, turns hints off and opens the
 * NewGame scene with the given commands. Find fetches a component from a named scene, which is how
 * tests reach the GameController inside the Loading scene after a game starts. Some tests then act
 * on that controller directly, or check saved files and achievement progress.
 */
using System;
using System.IO;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine;
using Handelabra.OneDeckDungeon.Engine.Controller;
using Handelabra.OneDeckDungeon.Engine.Model;
using Handelabra.OneDeckDungeon.View;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ProgressionScreenTests
{
    private static string NewGameScreen(params string[] commands)
    {
        ViewTests.Fresh();
        PlayerPrefsX.SetBool("EnableHints", false);
        return ViewTests.Start("NewGame", commands);
    }

    /// <summary>
    /// Only the first root object of the scene is searched, and First throws if no such component
    /// lies under it.
    /// </summary>
    private static T Find<T>(string scene) where T : Component => SceneManager.GetSceneByName(scene).GetRootGameObjects()[0].GetComponentsInChildren<T>().First();

    [Fact]
    public void HeroesAndADungeonAreChosenAndTheGameStartsWithThem()
    {
        // StartGame is tried before anything is chosen, then three heroes, two dungeons and
        // Fanatic are toggled and a purchase is attempted. The listing is then checked for those
        // items' states and for the purchase-failure label.
        string screen = NewGameScreen("call NewGameViewController.StartGame", "toggle Warrior on", "toggle Mage on", "toggle Rogue on", "toggle DragonsCave on", "toggle LichsTomb on",
            "toggle Fanatic on", "call PurchasePanel.BuyClicked", "list");
        Assert.Contains("Warrior [toggle off]", screen);
        Assert.Contains("Mage (party side, 3 health)", screen);
        Assert.Contains("DragonsCave [toggle off]", screen);
        Assert.Contains("Fanatic [toggle off]", screen);
        Assert.Contains("Label \"The purchase was not completed.\"", screen);
        screen = NewGameScreen("toggle Rogue on", "toggle Mage on", "toggle LichsTomb on", "call NewGameViewController.StartGame", "list");
        // The text after the last "ok\n" (the +3 skips those three characters) is the final
        // listing. Its starting with GameViewController shows the game scene is showing.
        Assert.StartsWith("GameViewController", screen.Substring(screen.LastIndexOf("ok\n") + 3));
        // Heroes come out in the order they were toggled, Rogue before Mage.
        Assert.Equal(new[] { "Rogue", "Mage" }, Find<GameViewController>("Loading").GameController.HeroCardControllers.Select(h => h.Identifier));
        Assert.Equal("LichsTomb", Find<GameViewController>("Loading").GameController.DungeonCardController.Identifier);
    }

    [Fact]
    public void ACampaignStartedByItsArgumentLinksItsChecklistsRecordsItsGamesAndWarnsOfAnEasierGame()
    {
        ViewTests.Fresh();
        PlayerPrefsX.SetBool("EnableHints", false);
        // Starting with the "campaign" argument and "2" creates the campaign that is read from
        // NewGameDataContainer next.
        Program.Start("NewGame", "campaign", "2");
        Campaign campaign = NewGameDataContainer.Instance.Campaign;
        string[] choose = { "toggle Rogue on", "toggle Archer on", "toggle DragonsCave on" };
        ViewTests.Commands(choose.Concat(new[] { "click SwapChecklistsButton", "call Rogue:DoubleClickToggle.DoubleClick", "click Hardy/MarkCheckboxButton",
            "click Hardy/MarkCheckboxButton", "click FullCardPanel/CloseButton", "call NewGameViewController.StartGame" }).ToArray());
        // The campaign's second checklist is the very object the new-game data uses for the Rogue.
        // Two Hardy marks give it one active talent, while the first checklist has none.
        Assert.Same(campaign.Checklists[1], NewGameDataContainer.Instance.Checklists["Rogue"]);
        Assert.Equal(new[] { 0, 1 }, campaign.Checklists.Select(c => c.ActiveTalents.Count()));
        GameController gc = Find<GameViewController>("Loading").GameController;
        // Every other core dungeon is marked won, so winning DragonsCave ends the campaign after a
        // single recorded game.
        campaign.WonDungeons.AddRange(GameConstants.CoreGameDungeons.Where(d => d != "DragonsCave"));
        gc.DoAction(new GameOverAction(gc, gc.Game, gc, EndingResult.WonGame));
        Assert.Equal((1, Difficulty.Normal, true), (campaign.NumberOfGames, campaign.LowestDifficulty, campaign.IsCampaignOver));
        // Lowering the difficulty to Easy after a Normal game makes the next start show the
        // scoring warning.
        NewGameDataContainer.Instance.Difficulty = Difficulty.Easy;
        string screen = ViewTests.Start("NewGame", choose.Append("call NewGameViewController.StartGame").Append("list").ToArray());
        Assert.Contains("reduce your gauntlet run's scoring level from Normal", screen);
    }

    [Fact]
    public void AGameStartedAfterTheProgressionToggleIsTurnedOffUsesNoChecklists()
    {
        string[] start = { "toggle Warrior on", "toggle DragonsCave on", "call NewGameViewController.StartGame" };
        NewGameScreen(start.Prepend("toggle HeroProgressionToggle on").ToArray());
        Assert.True(Find<GameViewController>("Loading").GameController.Game.IsUsingChecklists);
        // The second start follows a quit and does not turn the progression toggle on again, and
        // that game uses no checklists.
        ViewTests.Commands(start.Prepend("call MenuPanel.QuitClicked").ToArray());
        Assert.False(Find<GameViewController>("Loading").GameController.Game.IsUsingChecklists);
    }

    [Fact]
    public void TheHeroChecklistIsMarkedAndItsFocusAndBasicSkillChosenByClicksAndSaved()
    {
        // Three marks on Training, three on PowerStrike, then four clicks on Training's basic
        // skill view.
        var clicks = Enumerable.Repeat("click Training/MarkCheckboxButton", 3).Concat(Enumerable.Repeat("click PowerStrike/MarkCheckboxButton", 3))
            .Concat(Enumerable.Repeat("click Training/BasicSkillView", 4));
        string screen = NewGameScreen(clicks.Prepend("call Warrior:DoubleClickToggle.DoubleClick").Prepend("toggle HeroProgressionToggle on")
            .Append("list").Append("click FullCardPanel/CloseButton").Append("list").ToArray());
        // After the four clicks the basic skill view shows an empty title and body.
        Assert.Contains("BasicSkillView [button]\n              TitleLabel \"\"\n              BodyLabel \"\"", screen);
        // Only the part after the last "ok\n" is searched, which is the listing taken after the
        // full card panel closed.
        Assert.Contains("ProgressionLabel \"Focus: none, talents earned: 1\"", screen.Substring(screen.LastIndexOf("ok\n")));
        // No Fresh runs before this Start. The label reports two talents after one more choice, so
        // the first session's marks carry over.
        screen = ViewTests.Start("NewGame", "toggle HeroProgressionToggle on", "call Warrior:DoubleClickToggle.DoubleClick",
            "click Might/ChooseFocusButton", "click Training/BasicSkillView", "click FullCardPanel/CloseButton", "list");
        Assert.Contains("ProgressionLabel \"Focus: Might, talents earned: 2\"", screen);
        // The checklist as saved to disk holds the Might focus, the Strike basic skill and two
        // active talents.
        Checklist saved = GameSerializer.LoadOrCreateChecklist("Warrior", "BaseGameChecklist");
        Assert.Equal(("Might", "Strike", 2), (saved.ChosenFocus.Identifier, saved.ChosenBasicSkill.Identifier, saved.ActiveTalents.Count()));
    }

    [Fact]
    public void ACompletedChecklistCountsTowardTheCoreHeroesChecklists()
    {
        // One click command per checkbox of every talent in every focus of a new checklist, so the
        // Rogue's checklist is marked completely.
        var clicks = new Checklist("BaseGameChecklist").Focuses.SelectMany(f => f.Talents)
            .SelectMany(t => t.Checkboxes.Select(c => $"click {t.Identifier}/MarkCheckboxButton"));
        NewGameScreen(clicks.Prepend("call Rogue:DoubleClickToggle.DoubleClick").Prepend("toggle HeroProgressionToggle on").ToArray());
        Assert.Equal(1, Platform.Achievements.GetProgress("CompleteCoreChecklists"));
    }

    [Fact]
    public void ChecklistsAreSavedInTheHomeFolderOnANewMachine()
    {
        string home = Directory.CreateTempSubdirectory().FullName;
        // The program runs with the temporary folder as its home directory, and the quit ends it.
        ViewTests.RunProgram(home, "toggle HeroProgressionToggle on\ncall Mage:DoubleClickToggle.DoubleClick\nclick Hardy/MarkCheckboxButton\nquit\n");
        // The checklist file is named after the hero and the checklist, under
        // .local/share/dungeon-checklists in that home.
        Assert.True(File.Exists(Path.Combine(home, ".local", "share", "dungeon-checklists", "Mage.BaseGameChecklist.json")));
    }

    [Fact]
    public void AHeroPanelOpensTheHeroFullCardAndItsItemsGridWhoseCardsOpenAndWhichCloses()
    {
        ViewTests.Run("Loading");
        GameController gc = Find<GameViewController>("Loading").GameController;
        // Moving the Ogre card into the hero's items gives the items grid a card to open.
        gc.MoveCard(EffectTests.Card(gc, "Ogre"), gc.OnePlayerHero.ItemLocation);
        var panel = Find<PotionPanel>("Loading").FullCardPanel;
        // Inactive objects are included (the true argument), and every ShowFullCard beside the
        // panel must point at this same FullCardPanel.
        Assert.All(panel.transform.parent.GetComponentsInChildren<ShowFullCard>(true), show => Assert.Same(panel, show.FullCardPanel));
        string screen = ViewTests.Commands("call HeroPanels0:ShowFullCard.Show", "click ItemsButton", "list", "click Ogre/Ogre",
            "click CardGridPanel/CloseButton", "list");
        Assert.Contains($"TitleLabel \"{gc.OnePlayerHero.Title} Items\"", screen);
        Assert.Contains("TitleLabel \"Ogre\"", screen.Substring(screen.IndexOf("CardGridPanel")));
        // After the grid closes, the last listing still shows the Warrior's full card open.
        Assert.Contains("FullCardPanel\n    CardParent\n      Warrior", screen.Substring(screen.LastIndexOf("ok\n")));
    }

    [Fact]
    public void TheSkillViewTestScreenDrawsEveryHeroicFeat()
    {
        ViewTests.Fresh();
        Program.Start("SkillViewTest", "feats");
        string screen = ViewTests.Commands("list");
        // Each feat identifier must appear on its own line at the same indentation in the listing.
        Assert.All(new[] { "Valiant", "Momentum", "ManaCharge", "OpeningShot", "Knowledge", "Transformation", "Whimsicality", "Mix" }, id => Assert.Contains($"\n    {id}\n", screen));
    }

    [Fact]
    public void ATutorialGameIsGuidedAndItsProgressKept()
    {
        // Two popups are closed with a listing after each, so the screen holds both popup texts
        // and the goal boxes.
        string screen = ViewTests.Run("NewGame", "toggle Warrior on", "call NewGameViewController.StartGame", "call ExplorationPanel.ExploreClicked", "call TutorialController.ClosePopup", "list",
            "call TutorialController.ClosePopup", "list");
        Assert.Contains("GoalBoxes0\n      TitleLabel \"Cover a box\"\n    GoalBoxes1\n      TitleLabel \"Open a door\"", screen);
        Assert.Contains("PopupLabel \"New doors lie face down in the door area.\"", screen);
        Assert.Contains("PopupLabel \"Choose a door to open.\"", screen);
        // Opening the Loading scene directly afterwards shows no goal boxes.
        Assert.DoesNotContain("GoalBoxes0", ViewTests.Start("Loading", "list"));
        // With ShowNewGameHint set, a new game lists the same two goals in the other order and
        // shows no popup.
        PlayerPrefsX.SetBool("ShowNewGameHint", true);
        screen = ViewTests.Start("NewGame", "toggle Warrior on", "call NewGameViewController.StartGame", "list");
        Assert.Contains("GoalBoxes0\n      TitleLabel \"Open a door\"\n    GoalBoxes1\n      TitleLabel \"Cover a box\"", screen);
        Assert.DoesNotContain("PopupPanel", screen);
    }

    [Fact]
    public void DebugSettingsStartTheGameInTheirSetupWithPlayableHeroesOnly()
    {
        // The setup settings fix the seed, dungeon, hero, difficulty, starting cards, damage,
        // poison, level, floor, progression choices and strength dice. The asserts below read each
        // of them back from the built game.
        ViewTests.RunInSetup("{\"RandomSeed\": 5, \"Dungeon\": \"LichsTomb\", \"Heroes\": [\"Mage\"], \"Difficulty\": \"PointOne\", "
            + "\"InitialEncounters\": [\"Ogre\"], \"InitialItems\": [\"Goblin\"], \"InitialSkills\": [\"Wraith\"], \"InitialPotions\": [\"Giant\"], "
            + "\"InitialDamage\": [2], \"InitialPoison\": [1], \"InitialLevel\": 2, \"InitialFloor\": 2, \"EnableProgression\": true, "
            + "\"EarnedTalents\": [\"PowerStrike\", \"Training\"], \"FocusIdentifier\": \"Might\", \"BasicSkill\": \"Strike\", \"FixDice\": true, \"FixedStrengthDice\": [6, 5]}");
        GameController gc = Find<GameViewController>("Loading").GameController;
        HeroCardController mage = gc.OnePlayerHero;
        Assert.Equal(("LichsTomb", "Mage", Difficulty.PointOne, 5), (gc.DungeonCardController.Identifier, mage.Identifier, gc.Game.Difficulty, gc.Game.Seed));
        Assert.Equal((2, 1, 2, 2), (mage.Wounds, mage.NumberOfPoisonTokens, gc.CurrentLevelNumber, gc.CurrentDungeonFloorNumber));
        Assert.Equal(new[] { "Ogre" }, gc.DoorArea.CardControllers.Select(c => c.Identifier));
        Assert.Equal(new[] { "Channel", "PowerStrike", "Strike", "Banish" }, mage.SkillControllers.Select(s => s.Identifier));
        Assert.True(mage.ItemLocation.FindCardControllerAtLocation("Goblin") != null && gc.IsPotionIdentified("Giant"));
        var dice = gc.GeneralSupply.FindStrengthDice().Take(3).ToList();
        // Rolling three strength dice with two fixed values gives 6, 5 and then 6 again.
        gc.RollDice(new FlowInfo(null, dice));
        Assert.Equal(new int?[] { 6, 5, 6 }, dice.Select(d => d.CurrentValue));

        // Caliana is named as the hero, yet the game starts with a Warrior.
        ViewTests.RunInSetup("{\"Dungeon\": \"DragonsCave\", \"Heroes\": [\"Caliana\"]}");
        Assert.Equal("Warrior", Find<GameViewController>("Loading").GameController.OnePlayerHero.Identifier);
    }
}
