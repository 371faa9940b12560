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

    private static T Find<T>(string scene) where T : Component => SceneManager.GetSceneByName(scene).GetRootGameObjects()[0].GetComponentsInChildren<T>().First();

    [Fact]
    public void HeroesAndADungeonAreChosenAndTheGameStartsWithThem()
    {
        string screen = NewGameScreen("call NewGameViewController.StartGame", "toggle Warrior on", "toggle Mage on", "toggle Rogue on", "toggle DragonsCave on", "toggle LichsTomb on",
            "toggle Fanatic on", "call PurchasePanel.BuyClicked", "list");
        Assert.Contains("Warrior [toggle off]", screen);
        Assert.Contains("Mage (party side, 3 health)", screen);
        Assert.Contains("DragonsCave [toggle off]", screen);
        Assert.Contains("Fanatic [toggle off]", screen);
        Assert.Contains("Label \"The purchase was not completed.\"", screen);
        screen = NewGameScreen("toggle Rogue on", "toggle Mage on", "toggle LichsTomb on", "call NewGameViewController.StartGame", "list");
        Assert.StartsWith("GameViewController", screen.Substring(screen.LastIndexOf("ok\n") + 3));
        Assert.Equal(new[] { "Rogue", "Mage" }, Find<GameViewController>("Loading").GameController.HeroCardControllers.Select(h => h.Identifier));
        Assert.Equal("LichsTomb", Find<GameViewController>("Loading").GameController.DungeonCardController.Identifier);
    }

    [Fact]
    public void ACampaignLinksItsChecklistsToTheHeroesAndWarnsOfAnEasierGame()
    {
        var campaign = new Campaign { NumberOfHeroes = 2, LowestDifficulty = Difficulty.PointTwo, Checklists = { new Checklist("BaseGameChecklist"), new Checklist("BaseGameChecklist") } };
        ViewTests.Fresh();
        PlayerPrefsX.SetBool("EnableHints", false);
        NewGameDataContainer.Instance.Campaign = campaign;
        string screen = ViewTests.Start("NewGame", "toggle Warrior on", "toggle Mage on", "toggle DragonsCave on", "call NewGameViewController.SwapChecklists", "call NewGameViewController.StartGame", "list");
        Assert.Same(campaign.Checklists[1], NewGameDataContainer.Instance.Checklists["Warrior"]);
        Assert.Contains("reduce your gauntlet run's scoring level from Level 2", screen);
    }

    [Fact]
    public void TheHeroChecklistIsMarkedAndItsFocusAndBasicSkillChosenAndSaved()
    {
        NewGameScreen("toggle HeroProgressionToggle on", "call Warrior:DoubleClickToggle.DoubleClick");
        var talents = Find<FullCardPanel>("NewGame").GetComponentsInChildren<TalentView>();
        for (int i = 0; i < 3; i++)
        {
            talents[1].MarkCheckbox();
            talents[2].MarkCheckbox();
        }
        talents[1].ToggleBasicSkill();
        string screen = ViewTests.Start("NewGame", "toggle HeroProgressionToggle on", "call Warrior:DoubleClickToggle.DoubleClick", "call Might:FocusView.FocusButtonClicked", "list");
        Assert.Contains("ProgressionLabel \"Focus: none, talents earned: 1\"", screen);
        Checklist saved = GameSerializer.LoadOrCreateChecklist("Warrior", "BaseGameChecklist");
        Assert.Equal(("Might", "Strike", 2), (saved.ChosenFocus.Identifier, saved.ChosenBasicSkill.Identifier, saved.ActiveTalents.Count()));
    }

    [Fact]
    public void TheCardGridShowsAHeroItemsFromItsFullCard()
    {
        ViewTests.Run("Loading");
        GameController gc = Find<GameViewController>("Loading").GameController;
        gc.MoveCard(EffectTests.Card(gc, "Ogre"), gc.OnePlayerHero.ItemLocation);
        var panel = Find<PotionPanel>("Loading").FullCardPanel;
        panel.gameObject.SetActive(true);
        panel.ShowCard(gc.OnePlayerHero);
        string screen = ViewTests.Commands("click GameViewController/FullCardPanel/ItemsButton", "list");
        Assert.Contains($"TitleLabel \"{gc.OnePlayerHero.Title} Items\"", screen);
        Assert.Contains("TitleLabel \"Ogre\"", screen.Substring(screen.IndexOf("CardGridPanel")));
    }

    [Fact]
    public void TheSkillViewTestScreenDrawsEverySkillAndPotion()
    {
        string screen = ViewTests.Run("SkillViewTest", "list");
        var gc = new GameController(new Game("DragonsCave", new[] { "Mage" }, "Healing"));
        Assert.All(gc.SkillControllers.Select(s => s.Identifier).Concat(new[] { "Giant", "Elixir", "Cleave", "PowerStrike", "Strike" }), id => Assert.Contains($"    {id}\n", screen));
    }

    [Fact]
    public void ATutorialGameIsGuidedAndItsProgressKept()
    {
        string screen = ViewTests.Run("NewGame", "toggle Warrior on", "call NewGameViewController.StartGame", "call ExplorationPanel.ExploreClicked", "list");
        Assert.Contains("GoalBoxes0\n      TitleLabel \"Cover a box\"\n    GoalBoxes1\n      TitleLabel \"Open a door\"", screen);
        Assert.Contains("PopupLabel \"Choose a door to open.\"", screen);
        screen = ViewTests.Start("Loading", "list");
        Assert.Contains("GoalBoxes0\n      TitleLabel \"Open a door\"\n    GoalBoxes1\n      TitleLabel \"Cover a box\"", screen);
        Assert.DoesNotContain("PopupLabel \"Welcome!", screen);
    }

    [Fact]
    public void DebugSettingsStartTheGameInTheirSetup()
    {
        string file = Path.Combine(AppContext.BaseDirectory, "Resources", "DebugSettings.json");
        File.WriteAllText(file, "{\"RandomSeed\": 5, \"Dungeon\": \"LichsTomb\", \"Heroes\": [\"Mage\"], \"Difficulty\": \"PointOne\", \"InitialEncounters\": [\"Ogre\"], \"InitialItems\": [\"Goblin\"], "
            + "\"InitialSkills\": [\"Wraith\"], \"InitialPotions\": [\"Giant\"], \"InitialDamage\": [2], \"InitialPoison\": [1], \"InitialLevel\": 2, \"InitialFloor\": 2, \"EnableProgression\": true, "
            + "\"EarnedTalents\": [\"PowerStrike\", \"Training\"], "
            + "\"FocusIdentifier\": \"Might\", \"BasicSkill\": \"Strike\", \"FixDice\": true, \"FixedStrengthDice\": [6, 5]}");
        try
        {
            ViewTests.Run("Loading");
            GameController gc = Find<GameViewController>("Loading").GameController;
            HeroCardController mage = gc.OnePlayerHero;
            Assert.Equal(("LichsTomb", "Mage", Difficulty.PointOne, 5), (gc.DungeonCardController.Identifier, mage.Identifier, gc.Game.Difficulty, gc.Game.Seed));
            Assert.Equal((2, 1, 2, 2), (mage.Wounds, mage.NumberOfPoisonTokens, gc.CurrentLevelNumber, gc.CurrentDungeonFloorNumber));
            Assert.Equal(new[] { "Ogre" }, gc.DoorArea.CardControllers.Select(c => c.Identifier));
            Assert.Equal(new[] { "Channel", "PowerStrike", "Strike", "Banish" }, mage.SkillControllers.Select(s => s.Identifier));
            Assert.True(mage.ItemLocation.FindCardControllerAtLocation("Goblin") != null && gc.IsPotionIdentified("Giant"));
            var dice = gc.GeneralSupply.FindStrengthDice().Take(3).ToList();
            gc.RollDice(new FlowInfo(null, dice));
            Assert.Equal(new int?[] { 6, 5, 6 }, dice.Select(d => d.CurrentValue));
        }
        finally
        {
            File.Delete(file);
        }
    }
}
