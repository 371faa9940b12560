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
        NewGameDataContainer.CreateInstance().Campaign = campaign;
        string screen = NewGameScreen("toggle Warrior on", "toggle Mage on", "toggle DragonsCave on", "call NewGameViewController.SwapChecklists", "call NewGameViewController.StartGame", "list");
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
}
