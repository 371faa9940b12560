using System;
using System.IO;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine;
using Handelabra.OneDeckDungeon.View;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ViewTests
{
    /// <summary>
    /// Starts the program on a screen, with fresh settings, and answers the typed commands.
    /// </summary>
    internal static string Run(string screen, params string[] commands)
    {
        Fresh();
        return Start(screen, commands);
    }

    internal static void Fresh()
    {
        Environment.SetEnvironmentVariable("HOST_DATA_DIR", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
        GameSerializer.Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        NewGameDataContainer.CreateInstance();
    }

    internal static string Start(string screen, params string[] commands)
    {
        Program.Start(screen);
        return Commands(commands);
    }

    /// <summary>
    /// Types the commands on the screen shown.
    /// </summary>
    internal static string Commands(params string[] commands)
    {
        var output = new StringWriter();
        Host.RunCommands(new StringReader(string.Join("\n", commands)), output);
        return output.ToString();
    }

    /// <summary>
    /// Starts the game screen in the setup of a DebugSettings file and types the commands; the file is removed after.
    /// </summary>
    internal static string RunInSetup(string settings, params string[] commands)
    {
        string file = Path.Combine(AppContext.BaseDirectory, "Resources", "DebugSettings.json");
        File.WriteAllText(file, settings);
        try
        {
            return ViewTests.Run("Loading", commands);
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public void TheNewGameScreenListsEveryHeroAndDungeon()
    {
        string screen = Run("NewGame", "list");
        Assert.All(Constants.CanonicalHeroIdentifiers.Concat(GameConstants.AvailableDungeons), id => Assert.Contains($"    {id} [toggle", screen));
    }

    [Fact]
    public void TheGameScreenStartsAGameAtItsFirstDecision()
    {
        string screen = Run("Loading", "list", "call ExplorationPanel.ExploreClicked", "list");
        Assert.Contains("ExploreButton [button]", screen);
        Assert.Contains("Time: 6", screen);
        Assert.DoesNotContain("Empty Space", screen.Substring(screen.LastIndexOf("ok\n")));
    }

    [Fact]
    public void TheTutorialModelFindsPopupsAndKeepsItsProgress()
    {
        const string json = "{\"goals\":[{\"identifier\":\"Explore\",\"title\":\"Explore\"},{\"identifier\":\"OpenDoor\",\"title\":\"Open a door\"}],\"initialGoals\":[\"Explore\"],"
            + "\"popups\":[{\"text\":\"Choose\",\"state\":\"ChooseDungeonOption\"},{\"text\":\"Doors!\",\"action\":\"ExploreAction\",\"variant\":\"First\"},{\"text\":\"Pick\",\"activation\":\"SelectCardActivation\"}]}";
        var model = new TutorialDataModel(json);
        Assert.Equal("Choose", model.GetPopup(StateType.ChooseDungeonOption).Text);
        Assert.Null(model.GetPopup(action: "ExploreAction"));
        var doors = model.GetPopup(action: "ExploreAction", variant: "First");
        doors.HasBeenShown = true;
        model.Goals[TutorialDataModel.Goal.Explore].Accomplished = true;
        Assert.Equal("Pick", model.GetPopup(activation: "SelectCardActivation").Text);

        var restored = new TutorialDataModel(json);
        restored.LoadSaveState(model.GetSaveState());
        Assert.Null(restored.GetPopup(action: "ExploreAction", variant: "First"));
        Assert.Equal(TutorialDataModel.Goal.OpenDoor, restored.ActiveGoals.Single().Identifier);
    }
}
