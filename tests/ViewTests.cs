/*
 * Drives the game's screens in the test process through the host's text commands and checks the
 * printed listings. Fresh points data and saved games at new random temporary folders and makes a
 * new game-data instance. Start opens a screen, and Commands types newline-joined commands and
 * returns the host's replies. RunInSetup adds a settings file for one run, and RunProgram runs the
 * built program as a separate process. The tests share static state (console, environment,
 * serializer folder, store purchases), which is why the assembly turns off parallel test runs.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine;
using Handelabra.OneDeckDungeon.Engine.Controller;
using Handelabra.OneDeckDungeon.View;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ViewTests
{
    /// <summary>
    /// Starts the program on a screen, with fresh settings, and answers the typed commands.
    /// </summary>
    internal static string Run(string screen, params string[] commands)
    {
        // Fresh comes before Start so the screen opens on new folders, not on the data an earlier
        // test left.
        Fresh();
        return Start(screen, commands);
    }

    internal static void Fresh()
    {
        // Each call picks a new random folder, so data saved by one test is not seen by the next.
        Environment.SetEnvironmentVariable("HOST_DATA_DIR", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
        // Saved games get their own random folder, separate from the host data folder.
        GameSerializer.Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        NewGameDataContainer.CreateInstance();
    }

    internal static string Start(string screen, params string[] commands)
    {
        // Start does not reset anything, so calling it without Fresh reopens a screen on the
        // current data.
        Program.Start(screen);
        return Commands(commands);
    }

    /// <summary>
    /// Types the commands on the screen shown.
    /// </summary>
    internal static string Commands(params string[] commands)
    {
        var output = new StringWriter();
        // The commands become one input, e.g. ("list", "call X") reads as "list\ncall X"; every
        // reply is gathered in one writer.
        Host.RunCommands(new StringReader(string.Join("\n", commands)), output);
        return output.ToString();
    }

    /// <summary>
    /// Starts the game screen in the setup of a DebugSettings file and types the commands; the file is removed after.
    /// </summary>
    internal static string RunInSetup(string settings, params string[] commands)
    {
        // The settings file goes in the Resources folder beside the test binaries, where the
        // Loading screen's setup comes from.
        string file = Path.Combine(AppContext.BaseDirectory, "Resources", "DebugSettings.json");
        File.WriteAllText(file, settings);
        try
        {
            return ViewTests.Run("Loading", commands);
        }
        finally
        {
            // The file is deleted even when the run throws, so later tests start without this
            // setup.
            File.Delete(file);
        }
    }

    /// <summary>
    /// Runs the program as a process on a screen, with its home and settings in the folder, on the typed input; returns what it printed.
    /// </summary>
    internal static string RunProgram(string home, string input, string screen = "NewGame")
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll") + " " + screen)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        // HOME and HOST_DATA_DIR both point into the given folder, so the child's settings and
        // data stay inside it.
        start.Environment["HOME"] = home;
        start.Environment["HOST_DATA_DIR"] = Path.Combine(home, "data");
        using var program = Process.Start(start);
        program.StandardInput.Write(input);
        // Reading is asynchronous so that a program that hangs fails the assert after one minute
        // instead of blocking the test.
        var output = program.StandardOutput.ReadToEndAsync();
        Assert.True(output.Wait(TimeSpan.FromMinutes(1)), "The program did not end.");
        return output.Result;
    }

    [Fact]
    public void TheNewGameScreenListsEveryHeroAndDungeon()
    {
        string screen = Run("NewGame", "list");
        // Every hero and dungeon identifier must appear as an indented toggle line, e.g. "
        // Warrior [toggle".
        Assert.All(Constants.CanonicalHeroIdentifiers.Concat(GameConstants.AvailableDungeons), id => Assert.Contains($"    {id} [toggle", screen));
    }

    [Fact]
    public void TheGameScreenStartsAGameAtItsFirstDecision()
    {
        string screen = Run("Loading", "list", "call ExplorationPanel.ExploreClicked", "list");
        Assert.Contains("ExploreButton [button]", screen);
        Assert.Contains("Time: 6", screen);
        // Only the text from the last "ok\n" on, the listing after exploring, is checked for an
        // empty slot.
        Assert.DoesNotContain("Empty Space", screen.Substring(screen.LastIndexOf("ok\n")));
    }

    [Fact]
    public void HelpOpensOnceAndAsTheFirstScreenIsFollowedByTheNewGameScreen()
    {
        // Help is clicked twice and closed once; if the second click had opened another copy, one
        // would still be listed.
        string screen = Run("Loading", "call MenuPanel.HelpClicked", "call MenuPanel.HelpClicked", "call HelpViewController.CloseClicked", "list");
        Assert.DoesNotContain("HelpViewController", screen);
        screen = Run("Help", "call HelpViewController.CloseClicked", "list");
        // Adding 3 skips "ok\n", so the first line of the last listing must be the new game
        // screen.
        Assert.StartsWith("NewGameViewController", screen.Substring(screen.LastIndexOf("ok\n") + 3));
    }

    [Fact]
    public void TheTorchSoundOfAnExploreFadesOutWhileItPlays()
    {
        // The sound lines reach the console, so it is redirected for the run and restored in
        // finally even if the run throws.
        TextWriter console = Console.Out;
        var sounds = new StringWriter();
        Console.SetOut(sounds);
        try
        {
            Run("Loading", "call ExplorationPanel.ExploreClicked");
        }
        finally
        {
            Console.SetOut(console);
        }
        // The fade line must follow the torch line directly.
        Assert.Contains("Sound: TorchWave\nSound: TorchWave fades out", sounds.ToString());
    }

    [Fact]
    public void AReplacedSkillsSlotFadesBackInShowingTheNewSkill()
    {
        Run("Loading");
        // The first root object of the Loading scene carries the game view controller.
        var game = SceneManager.GetSceneByName("Loading").GetRootGameObjects()[0].GetComponent<GameViewController>();
        var gc = game.GameController;
        EffectTests.Learn(gc, gc.OnePlayerHero, "Skeleton");
        // The learning is run until idle so that the replacement starts from a settled screen.
        Host.RunUntilIdle();
        gc.DoAction(new ReplaceSkillAction(gc, gc.Game, gc, gc.OnePlayerHero, EffectTests.Card(gc, "Skeleton"), EffectTests.Card(gc, "Goblin")));
        // A fixed 70 steps must be enough for the slot to fade back in; if no view is found, ?.
        // yields null and the assert fails.
        Host.Step(70);
        Assert.Equal("Bolster", game.HeroesPanel.FindSkillView(EffectTests.Card(gc, "Goblin").SkillController)?.TitleLabel.text);
    }

    [Fact]
    public void APoisonDiePutOutOfTheGameAfterAResistLeavesTheHerosDice()
    {
        // The dungeon of the setup is marked bought so that it is playable; purchases are cleared
        // afterwards so other tests see none.
        Platform.Store.SetPurchased("PhoenixsDen");
        try
        {
            string screen = RunInSetup(
                "{\"Dungeon\": \"PhoenixsDen\", \"Heroes\": [\"Warrior\"], \"InitialEncounters\": [\"Goblin\"], \"InitialPoison\": [1], "
                + "\"FixDice\": true, \"FixedPoisonDice\": [6]}",
                "click ContinueButton", "call ExplorationPanel.DoorClicked Goblin", "call EncounterPanel.FleeClicked", "click RollButton", "list");
            // The Warrior's dice label must list no dice, with the game-over label right after it.
            Assert.Contains("Warrior Dice\n    Label \"Warrior: \"\n  GameOverLabel", screen);
        }
        finally
        {
            Platform.Store.ClearPurchases();
        }
    }

    [Fact]
    public void TheTutorialModelFindsPopupsAndKeepsItsProgress()
    {
        // Two goals with one initial, and three popups matched by state, by action with a variant,
        // and by activation.
        const string json = "{\"goals\":[{\"identifier\":\"Explore\",\"title\":\"Explore\"},{\"identifier\":\"OpenDoor\",\"title\":\"Open a door\"}],\"initialGoals\":[\"Explore\"],"
            + "\"popups\":[{\"text\":\"Choose\",\"state\":\"ChooseDungeonOption\"},"
            + "{\"text\":\"Doors!\",\"action\":\"ExploreAction\",\"variant\":\"First\"},"
            + "{\"text\":\"Pick\",\"activation\":\"SelectCardActivation\"}]}";
        var model = new TutorialDataModel(json);
        Assert.Equal("Choose", model.GetPopup(StateType.ChooseDungeonOption).Text);
        // A popup keyed by action and variant is not found by the action alone.
        Assert.Null(model.GetPopup(action: "ExploreAction"));
        var doors = model.GetPopup(action: "ExploreAction", variant: "First");
        doors.HasBeenShown = true;
        model.Goals[TutorialDataModel.Goal.Explore].Accomplished = true;
        Assert.Equal("Pick", model.GetPopup(activation: "SelectCardActivation").Text);

        var restored = new TutorialDataModel(json);
        // The fresh model's state is loaded first and the progressed one second, so the later load
        // must replace the earlier one.
        restored.LoadSaveState(new TutorialDataModel(json).GetSaveState());
        restored.LoadSaveState(model.GetSaveState());
        // A popup marked shown is no longer returned after restoring.
        Assert.Null(restored.GetPopup(action: "ExploreAction", variant: "First"));
        // With Explore done, OpenDoor must be the single active goal.
        Assert.Equal(TutorialDataModel.Goal.OpenDoor, restored.ActiveGoals.Single().Identifier);
    }
}
