// The start: does the game engine's part and no more. It registers each screen as a scene, with
// what its scene file holds beyond the wired fields, sets up the achievements, shows the screen
// named on the command line and reads typed commands (see the README).
using System;
using System.Linq;
using DiceMaster;
using Handelabra.OneDeckDungeon.Engine.Model;
using Handelabra.OneDeckDungeon.View;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        // Start registers the scenes and pushes the first screen before Host.RunCommands begins
        // reading typed commands from the console.
        Start(args);
        Host.RunCommands(Console.In, Console.Out);
    }

    // Shows the screen named first; "campaign" and a number of heroes after it start a campaign for them,
    // "feats" after SkillViewTest shows the heroic feats instead of the skill views.
    public static void Start(params string[] args)
    {
        // ElementAtOrDefault returns null past the end, so a bare screen name skips this. With
        // "campaign", args[2] must hold an integer or int.Parse throws; "Loading campaign 2" makes
        // a campaign with two base-game checklists.
        if (args.ElementAtOrDefault(1) == "campaign")
        {
            int numberOfHeroes = int.Parse(args[2]);
            // The campaign is set on the instance that CreateInstance returns.
            NewGameDataContainer.CreateInstance().Campaign = new Campaign
            {
                NumberOfHeroes = numberOfHeroes,
                Checklists = Enumerable.Range(0, numberOfHeroes).Select(i => new Checklist("BaseGameChecklist")).ToList(),
            };
        }
        // These fields are passed to Host.LeaveEmpty before any scene is registered; SetUpNewGame
        // and SetUpGame fill the ShowFullCard, Toggle and CardView fields by hand.
        Host.LeaveEmpty(typeof(DoorView), nameof(DoorView.CardView));
        Host.LeaveEmpty(typeof(CardView), nameof(CardView.ShowFullCard));
        Host.LeaveEmpty(typeof(ShowFullCard), nameof(ShowFullCard.CardView), nameof(ShowFullCard.FullCardPanel));
        Host.LeaveEmpty(typeof(NewGameHeroItemView), nameof(NewGameHeroItemView.ShowFullCard), nameof(NewGameHeroItemView.Toggle));
        Host.LeaveEmpty(typeof(NewGameDungeonItemView), nameof(NewGameDungeonItemView.ShowFullCard), nameof(NewGameDungeonItemView.Toggle));
        // Each RegisterScene ties a scene name to its root controller type, and these three also
        // pass a callback that receives the loaded scene for extra setup.
        Host.RegisterScene("NewGame", scene => SetUpNewGame(Root<NewGameViewController>(scene)), typeof(NewGameViewController));
        Host.RegisterScene("Loading", scene => SetUpGame(Root<GameViewController>(scene)), typeof(GameViewController));
        Host.RegisterScene("SkillViewTest", scene => Root<SkillViewTestViewController>(scene).ShowHeroicFeats = args.ElementAtOrDefault(1) == "feats", typeof(SkillViewTestViewController));
        // Screens without extra setup are registered by controller type alone; both door
        // animations share one controller type.
        Host.RegisterScene("Help", typeof(HelpViewController));
        Host.RegisterScene("ExploreAnimation", typeof(ExploreAnimationController));
        Host.RegisterScene("OpenDoorFoeAnimation", typeof(EncounterAnimationController));
        Host.RegisterScene("OpenDoorPerilAnimation", typeof(EncounterAnimationController));
        new ODDSocialHelper().Initialize();
        // Once the EnableHints key exists this block is skipped, so the defaults are written a
        // single time and never overwrite values stored later.
        if (!PlayerPrefs.HasKey("EnableHints"))
        {
            // Hints are on the first time the program runs.
            PlayerPrefsX.SetBool("EnableHints", true);
            PlayerPrefsX.SetBool("ShowNewGameHint", true);
        }
        // With no arguments the new-game screen opens first.
        MenuController.PushViewController(args.FirstOrDefault() ?? "NewGame");
    }

    /// <summary>
    /// Takes the component from the scene's first root object only; a scene with no root objects
    /// makes the index throw.
    /// </summary>
    private static T Root<T>(Scene scene) where T : Component => scene.GetRootGameObjects()[0].GetComponent<T>();

    private static void AddPointerSounds(Component root)
    {
        // Inactive buttons are included, and each one gets its own PointerSFX component whose
        // OnClick is wired to the button's click.
        foreach (Button button in root.GetComponentsInChildren<Button>(true))
        {
            Host.WireListener(button.onClick, button.gameObject.AddComponent<PointerSFX>().OnClick);
        }
    }

    private static void SetUpNewGame(NewGameViewController newGame)
    {
        // Components added to these prefab objects are carried by any copy instantiated from them.
        NewGameHeroItemView hero = newGame.HeroItemPrefab;
        hero.ShowFullCard = hero.gameObject.AddComponent<ShowFullCard>();
        hero.Toggle = hero.gameObject.AddComponent<DoubleClickToggle>();
        NewGameDungeonItemView dungeon = newGame.DungeonItemPrefab;
        dungeon.ShowFullCard = dungeon.gameObject.AddComponent<ShowFullCard>();
        dungeon.Toggle = dungeon.gameObject.AddComponent<DoubleClickToggle>();
        SetUpCardPrefabs(newGame.FullCardPanel);
        // Closing the full card panel also calls UpdateAllHeroProgression.
        Host.WireListener(AddCloseButtons(newGame.FullCardPanel).onClick, newGame.UpdateAllHeroProgression);
        Host.WireListener(newGame.SwapChecklistsButton.onClick, newGame.SwapChecklists);
        // The label is moved under the warning panel first, so AddButton, given the label's
        // parent, puts the confirm button into that panel.
        newGame.CampaignDifficultyWarningLabel.transform.SetParent(newGame.CampaignDifficultyWarningPanel.transform);
        AddButton(newGame.CampaignDifficultyWarningLabel.transform.parent, "ConfirmButton", newGame.ActuallyStartGame);
        AddPointerSounds(newGame);
        // Added directly rather than through Host.WireListener; the toggle's new value is ignored
        // and all progression is recomputed.
        newGame.HeroProgressionToggle.onValueChanged.AddListener(on => newGame.UpdateAllHeroProgression());
        // Each listed object starts inactive on the new-game screen.
        Hide(newGame.FullCardPanel.CardGridPanel.gameObject, newGame.HintPopup, newGame.PurchasePanel.gameObject,
            newGame.CampaignDifficultyWarningPanel, newGame.SwapChecklistsButton.gameObject, newGame.FullCardPanel.gameObject);
    }

    private static void SetUpGame(GameViewController game)
    {
        // The view components are added first because the GetComponent calls below look them up on
        // these two objects.
        GameObject activationViews = game.ActivationViewFactory.gameObject;
        // Adds one component for every ActivationView subclass in that assembly, found by
        // reflection.
        foreach (Type view in typeof(ActivationView).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(ActivationView))))
        {
            activationViews.AddComponent(view);
        }
        GameObject actionViews = game.GameActionViewFactory.gameObject;
        // IsAssignableFrom, unlike IsSubclassOf above, also matches GameActionView itself.
        foreach (Type view in typeof(GameActionView).Assembly.GetTypes().Where(t => typeof(GameActionView).IsAssignableFrom(t)))
        {
            actionViews.AddComponent(view);
        }
        activationViews.GetComponent<DescendActivationView>().HourglassView = game.ExplorationPanel.HourglassView;
        // Runs after the view components are added, so the scene it receives already holds them.
        Host.Wire(game.gameObject.scene);
        EncounterPanel encounter = game.EncounterPanel;
        encounter.gameObject.AddComponent<CanvasGroup>();
        encounter.EnterRoomOrFleePanel.gameObject.AddComponent<CanvasGroup>();
        // Moves the enter, flee, label and both warning parts under the enter-or-flee panel.
        foreach (Component part in new Component[] { encounter.EnterRoomButton, encounter.FleeButton, encounter.SkillOrPotionLabel, encounter.ItemWarning, encounter.SkillWarning })
        {
            part.transform.SetParent(encounter.EnterRoomOrFleePanel);
        }
        var continueView = activationViews.GetComponent<ContinueActivationView>();
        continueView.ConfirmEndButton.transform.SetParent(continueView.EndEncounterWarning.transform);
        continueView.ContinueButtonLabel.transform.SetParent(continueView.ContinueButton.transform);
        var perilOptions = activationViews.GetComponent<PerilOptionsActivationView>();
        foreach (var label in perilOptions.OptionLabels)
        {
            label.transform.SetParent(perilOptions.OptionsPanel.transform);
        }
        // The encounter and the boss fight each show their own consequences.
        encounter.ConsequencesPanel.transform.SetParent(encounter.transform);
        // Instantiate copies the encounter's panel and its children under the boss fight panel.
        // Unity appends "(Clone)" to a copy's name, so the name is reset to match.
        ConsequencesPanel bossConsequences = UnityEngine.Object.Instantiate(encounter.ConsequencesPanel, game.BossFightPanel.transform);
        bossConsequences.name = encounter.ConsequencesPanel.name;
        // The same copy goes to both the boss fight panel and the poison-token action view.
        game.BossFightPanel.ConsequencesPanel = actionViews.GetComponent<MovePoisonTokensActionView>().BossConsequencesPanel = bossConsequences;
        game.TutorialController.PopupLabel.transform.SetParent(game.TutorialController.PopupPanel.transform);
        Hide(game.TutorialController.PopupPanel);
        // Each hero panel gets an Image on its poison token prefab, a Canvas on its pop-out item
        // prefab and a ShowFullCard that uses the panel itself as its card view.
        foreach (HeroPanel panel in game.HeroesPanel.HeroPanels)
        {
            panel.PoisonTokenPrefab.AddComponent<Image>();
            panel.PopoutItemViewPrefab.gameObject.AddComponent<Canvas>();
            panel.ShowFullCard = panel.gameObject.AddComponent<ShowFullCard>();
            panel.ShowFullCard.CardView = panel;
        }
        foreach (DiceBox box in game.DiceBoxes)
        {
            // Each die prefab gets a GameDie and a MeshRenderer, and the renderer is handed to the
            // GameDie.
            box.DiePrefab.gameObject.AddComponent<GameDie>().MeshRenderer = box.DiePrefab.gameObject.AddComponent<MeshRenderer>();
        }
        // A new MenuPanel object is made and placed under the game's transform.
        var menu = new GameObject("MenuPanel").AddComponent<MenuPanel>();
        menu.transform.SetParent(game.transform);
        SetUpCardPrefabs(game.PotionPanel.FullCardPanel);
        AddCloseButtons(game.PotionPanel.FullCardPanel);
        // Only the potion panel's full card panel is set up, and every ShowFullCard in the game,
        // including those just added to hero panels, is pointed at it.
        foreach (ShowFullCard show in game.GetComponentsInChildren<ShowFullCard>(true))
        {
            show.FullCardPanel = game.PotionPanel.FullCardPanel;
        }
        AddPointerSounds(game);
        WireButtons(game, activationViews);
        // These objects start hidden; the GetComponentsInChildren(true) calls above reach them
        // whether active or not.
        Hide(game.PotionPanel.FullCardPanel.CardGridPanel.gameObject, game.PotionPanel.FullCardPanel.gameObject, game.EncounterPanel.gameObject,
            game.BossFightPanel.gameObject, game.LevelPanel.ConvertButton.gameObject,
            game.ExplorationPanel.HourglassView.DescendButton.gameObject, continueView.ContinueButton.gameObject, continueView.EndEncounterWarning,
            activationViews.GetComponent<RollDiceActivationView>().RollButton.gameObject, activationViews.GetComponent<SelectDiceActivationView>().DoneButton.gameObject,
            perilOptions.OptionsPanel, activationViews.GetComponent<ClaimLootActivationView>().LootPanel.gameObject,
            activationViews.GetComponent<ConvertDiceToHeroicDieActivationView>().HeroicDieConverter.gameObject, activationViews.GetComponent<SkillActivationView>().DimmingPanel.gameObject);
        foreach (HeroPanel panel in game.HeroesPanel.HeroPanels)
        {
            // Each hero panel's select button and pop-out parent start hidden too.
            Hide(panel.SelectButton.gameObject, panel.PopoutParent.gameObject);
        }
    }

    /// <summary>
    /// Each button calls the handler that its scene file wires it to; the doors wait for a door to be chosen.
    /// </summary>
    private static void WireButtons(GameViewController game, GameObject activationViews)
    {
        ExplorationPanel exploration = game.ExplorationPanel;
        Host.WireListener(exploration.ExploreButton.onClick, exploration.ExploreClicked);
        foreach (DoorView door in exploration.DoorViews)
        {
            // C# gives each foreach iteration its own loop variable, so each lambda passes its own
            // door.
            Host.WireListener(door.Button.onClick, () => exploration.DoorClicked(door));
            door.Button.interactable = false;
        }
        Host.WireListener(game.EncounterPanel.EnterRoomButton.onClick, game.EncounterPanel.EnterRoomClicked);
        Host.WireListener(game.EncounterPanel.FleeButton.onClick, game.EncounterPanel.FleeClicked);
        Host.WireListener(game.EncounterPanel.ReturnDiceButton.onClick, game.EncounterPanel.ReturnDiceClicked);
        Host.WireListener(game.BossFightPanel.ReturnDiceButton.onClick, game.BossFightPanel.ReturnDiceClicked);
        Host.WireListener(exploration.HourglassView.DescendButton.onClick, exploration.HourglassView.DescendClicked);
        Host.WireListener(game.LevelPanel.ConvertButton.onClick, game.LevelPanel.ConvertClicked);
        // The roll, select and loot views are the components SetUpGame added to the activation
        // views object.
        var roll = activationViews.GetComponent<RollDiceActivationView>();
        Host.WireListener(roll.RollButton.onClick, roll.RollClicked);
        var select = activationViews.GetComponent<SelectDiceActivationView>();
        Host.WireListener(select.DoneButton.onClick, select.DoneClicked);
        LootPanel loot = activationViews.GetComponent<ClaimLootActivationView>().LootPanel;
        Host.WireListener(loot.ItemButton.onClick, loot.ItemClicked);
        Host.WireListener(loot.SkillButton.onClick, loot.SkillClicked);
        Host.WireListener(loot.ExperienceButton.onClick, loot.ExperienceClicked);
        foreach (HeroPanel panel in game.HeroesPanel.HeroPanels)
        {
            Host.WireListener(panel.SelectButton.onClick, panel.SelectClicked);
        }
        // Inactive SkillViews are included, so hidden views get wired too.
        foreach (SkillView view in game.GetComponentsInChildren<SkillView>(true))
        {
            Host.WireListener(view.Button.onClick, view.Clicked);
        }
    }

    private static void SetUpCardPrefabs(FullCardPanel panel)
    {
        CardViewPrefabs prefabs = panel.CardViewPrefabs;
        // One prefab serves as both front and back for encounter and dungeon cards; each is made
        // through Host.CreatePrefab with the panel.
        prefabs.EncounterCardFrontPrefab = prefabs.EncounterCardBackPrefab = Host.CreatePrefab<EncounterCardView>(panel);
        prefabs.DungeonCardFrontPrefab = prefabs.DungeonCardBackPrefab = Host.CreatePrefab<DungeonCardView>(panel);
        prefabs.HeroCardPrefab = Host.CreatePrefab<HeroCardView>(panel);
        prefabs.BasicSkillCardPrefab = Host.CreatePrefab<BasicSkillCardView>(panel);
    }

    // The card grid lies in its panel; the grid and the full card close by a button each, the full card's returned.
    private static Button AddCloseButtons(FullCardPanel panel)
    {
        CardGridPanel grid = panel.CardGridPanel;
        grid.CardGrid.transform.SetParent(grid.transform);
        AddButton(grid, "CloseButton", () => grid.gameObject.SetActive(false));
        // Only this second button is returned: SetUpNewGame adds a progression refresh to it, and
        // SetUpGame ignores it.
        return AddButton(panel, "CloseButton", panel.Close);
    }

    private static Button AddButton(Component parent, string name, UnityAction clicked)
    {
        // Makes a named GameObject holding a Button, places it under the parent and wires clicked
        // to it through Host.
        var button = new GameObject(name).AddComponent<Button>();
        button.transform.SetParent(parent.transform);
        Host.WireListener(button.onClick, clicked);
        return button;
    }

    private static void Hide(params GameObject[] objects)
    {
        // params lets callers pass any number of objects, and each one is deactivated.
        foreach (GameObject o in objects)
        {
            o.SetActive(false);
        }
    }
}
