/*
 * Plays and inspects the game on screen by text commands only. PlayOnScreen starts the Loading
 * scene with the given heroes. Then, up to 3000 times or until the game ends, it asks NextCommand
 * for a command built from the controller's current activations. Each command is run with "list"
 * through Host.RunCommands, and the command is recorded with the screen it produced. NextCommand
 * follows the same priority as GameTests.Play, but answers through view names and buttons. The
 * other tests run short scripts, mostly from a setup JSON with fixed dice, and search the last
 * listing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Controller;
using Handelabra.OneDeckDungeon.View;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ScreenTests
{
    /// <summary>
    /// Plays the game on the screen by typed commands only, answering what the screen shows;
    /// returns the commands typed and the screen after each.
    /// </summary>
    internal static (GameController, List<string>) PlayOnScreen(params string[] heroes)
    {
        ViewTests.Fresh();
        // The heroes go into the shared new-game data before Loading starts, so the game it builds
        // uses them.
        NewGameDataContainer.Instance.Heroes.AddRange(heroes);
        ViewTests.Start("Loading");
        GameController gc = SceneManager.GetSceneByName("Loading").GetRootGameObjects()[0].GetComponent<GameViewController>().GameController;
        var typed = new List<string>();
        for (int step = 0; step < 3000 && !gc.IsGameOver; step++)
        {
            string command = NextCommand(gc);
            var output = new StringWriter();
            // "list" follows each command, so every record holds the screen as it stood after that
            // command.
            Host.RunCommands(new StringReader(command + "\nlist"), output);
            typed.Add(command + "\n" + output);
        }
        return (gc, typed);
    }

    private static string NextCommand(GameController gc)
    {
        var shown = gc.Activations.ToList();
        // Pairs each box with its index and takes the first box that both has an activation and
        // fits some pooled die. The index becomes the Box{i} view name. With no such box the
        // default tuple has a null box.
        var box = gc.ActiveChallengeBoxesForCurrentChallenge
            .Select((b, i) => (b, i))
            .FirstOrDefault(x => shown.OfType<ChallengeBoxActivation>().Any(a => a.ChallengeBoxController == x.b)
                && gc.DiceInDicePools.Any(d => gc.CanDieBePlacedInChallengeBox(d, x.b)));
        // Open questions come first: the first non-persistent activation that is neither continue
        // nor explore.
        switch (shown.FirstOrDefault(a => !a.IsPersistent && a is not ContinueActivation && a is not ExploreActivation))
        {
            // A card choice made only of heroes is answered on the first hero panel. Any other
            // card choice opens the first offered door.
            case SelectCardActivation select when select.CardChoices.All(c => c.IsHero): return "call HeroPanels0:HeroPanel.SelectClicked";
            case SelectCardActivation select: return "call ExplorationPanel.DoorClicked " + select.CardChoices.First().Identifier;
            case EnterRoomOrFleeActivation: return "call EncounterPanel.EnterRoomClicked";
            case PerilOptionsActivation: return "call PerilOptionsActivationView.ChooseOption 0";
            case RollDiceActivation: return "call RollDiceActivationView.RollClicked";
            case SelectEffectActivation: return "click Choice0/Button";
            case SelectChallengeBoxActivation: return "call Box0:ChallengeBoxView.Select";
            // Two commands in one string, separated by a newline, run in order: pick the first
            // die, then confirm.
            case SelectDiceActivation: return "call DiceUIPanel.ClickDie 0\ncall SelectDiceActivationView.DoneClicked";
            case ClaimLootActivation: return "call LootPanel.ExperienceClicked";
            case TakeNewLootActivation: return "call LootPanel.Replace -1";
            case DescendActivation: return "call HourglassView.DescendClicked";
            case ConvertExperienceToPotionActivation: return "call LevelPanel.ConvertClicked";
        }
        // Dice are placed only when no question is pending.
        if (box.b != null)
        {
            return $"call Box{box.i}:ChallengeBoxView.PlaceDie";
        }
        if (shown.OfType<ExploreActivation>().Any() && gc.DoorArea.NumberOfCards == 0)
        {
            return "call ExplorationPanel.ExploreClicked";
        }
        // When nothing else applies, the turn is ended by clicking continue and then confirming.
        return "click ContinueButton\nclick ConfirmEndButton";
    }

    [Fact]
    public void AGameIsPlayedToItsEndOnTheScreen()
    {
        var (gc, typed) = PlayOnScreen("Paladin", "Mage");
        Assert.True(gc.IsGameOver, typed.Last());
        // The final screen must say "victory" after a win and "fallen" otherwise.
        Assert.Contains(gc.Game.GameOverEndingResult == Handelabra.OneDeckDungeon.Engine.EndingResult.WonGame ? "victory" : "fallen", typed.Last());
    }

    [Fact]
    public void TheMenuOpensHelpAndQuitsAGameAsLostToTheNewGameScreen()
    {
        // The program starts in the Help scene with a temporary home, so the first command closes
        // help before a game is set up.
        string output = ViewTests.RunProgram(Directory.CreateTempSubdirectory().FullName, "call HelpViewController.CloseClicked\ntoggle Warrior on\ntoggle DragonsCave on\n"
            + "call NewGameViewController.StartGame\ncall MenuPanel.HelpClicked\nlist\ncall HelpViewController.CloseClicked\ncall MenuPanel.QuitClicked\nlist\nquit\n", "Help");
        Assert.Contains("BodyLabel \"Explore to add doors", output);
        // Quitting a game records it as a loss for the Warrior.
        Assert.Contains("stat Losses_Warrior += 1", output);
        Assert.StartsWith("NewGameViewController", output.Substring(output.LastIndexOf("ok\n") + 3));
    }

    /// <summary>
    /// One Goblin door for a Warrior whose strength dice are fixed at 6.
    /// </summary>
    private const string GoblinDoor =
        "{\"Dungeon\": \"DragonsCave\", \"Heroes\": [\"Warrior\"], \"InitialEncounters\": [\"Goblin\"], \"FixDice\": true, \"FixedStrengthDice\": [6]}";

    [Fact]
    public void ClickedButtonsPlayAnEncounter()
    {
        string screen = ViewTests.RunInSetup(GoblinDoor, "click ContinueButton", "click Goblin/Button", "click EnterRoomButton", "click RollButton", "list");
        // After rolling, the Warrior's dice label shows the fixed Strength 6.
        Assert.Contains("Label \"Warrior: Strength 6", screen);
    }

    [Fact]
    public void AFledDoorIsEnteredAgain()
    {
        string screen = ViewTests.RunInSetup(GoblinDoor,
            "click ContinueButton", "click Goblin/Button", "click FleeButton", "click ContinueButton", "click Goblin/Button", "list");
        // After fleeing, clicking the same door again offers entering once more.
        Assert.Contains("EnterRoomButton [button]", screen.Substring(screen.LastIndexOf("ok\n")));
    }

    [Fact]
    public void ADoorDiscardedBySneakLeavesTheScreen()
    {
        string screen = ViewTests.RunInSetup("{\"Dungeon\": \"DragonsCave\", \"Heroes\": [\"Rogue\"], \"InitialEncounters\": [\"Goblin\", \"Slime\"]}",
            "click ContinueButton", "click Goblin/Button", "click FleeButton", "click ContinueButton", "click Slime/Button", "click FleeButton",
            "click Sneak/Button", "click Goblin/Button", "list");
        // The Rogue flees the Goblin and the Slime, then uses Sneak on the Goblin door, and the
        // final listing holds no Goblin.
        Assert.DoesNotContain("Goblin", screen.Substring(screen.LastIndexOf("ok\n")));
    }

    [Fact]
    public void ASkillIsUsedAndItsChoicesMadeOnItsView()
    {
        string screen = ViewTests.RunInSetup(
            "{\"Dungeon\": \"DragonsCave\", \"Heroes\": [\"Mage\"], \"InitialEncounters\": [\"Goblin\"], \"FixDice\": true, \"FixedMagicDice\": [2]}",
            "click ContinueButton", "call ExplorationPanel.DoorClicked Goblin", "call EncounterPanel.EnterRoomClicked",
            "call RollDiceActivationView.RollClicked", "call Channel:SkillView.Clicked", "list", "click Choice0/Button", "click Choice1/Button",
            "call RollDiceActivationView.RollClicked", "list");
        // The listing taken while Channel waits shows its first choice with the strength roll
        // sprite.
        Assert.Contains("Choice0\n              Button [button]\n              Label \"<sprite name=\"RollStrength\">\"", screen);
        // After both choices and a second roll, the Mage's pool shows the fixed Magic 2 twice
        // among the other rolled dice.
        Assert.Matches("Label \"Mage: Strength \\d Agility \\d Magic 2 Magic 2 Strength \\d Agility \\d\"", screen);
    }

    [Fact]
    public void AimsBoxChoiceIsShownWhileDiceArePlaced()
    {
        string screen = ViewTests.RunInSetup(
            "{\"Dungeon\": \"DragonsCave\", \"Heroes\": [\"Archer\"], \"InitialEncounters\": [\"Goblin\"], \"FixDice\": true, "
            + "\"FixedStrengthDice\": [3]}",
            "click ContinueButton", "call ExplorationPanel.DoorClicked Goblin", "call EncounterPanel.EnterRoomClicked",
            "call RollDiceActivationView.RollClicked", "call Aim:SkillView.Clicked", "call Box0:ChallengeBoxView.Select",
            "call Box0:ChallengeBoxView.PlaceDie", "list");
        // With the Aim box chosen and the fixed 3 placed, the box label shows both numbers.
        Assert.Contains("Label \"Strength 4 [3]\"", screen);
    }

    [Fact]
    public void ASkillEnabledMidFightIsPaidWithTheDieThatEnabledIt()
    {
        string screen = ViewTests.RunInSetup(
            "{\"Dungeon\": \"DragonsCave\", \"Heroes\": [\"Warrior\"], \"InitialEncounters\": [\"PitTrap\"], \"InitialSkills\": [\"Bandit\"]}",
            "click ContinueButton", "call ExplorationPanel.DoorClicked PitTrap", "call EncounterPanel.EnterRoomClicked",
            "call PerilOptionsActivationView.ChooseOption 1", "step", "call RollDiceActivationView.RollClicked", "call Ambush:SkillView.Clicked",
            "click Choice0/Button", "call Cleave:SkillView.Clicked", "list");
        // Paying Cleave with the die that Ambush's choice produced leaves the Warrior's dice label
        // empty.
        Assert.Contains("Label \"Warrior: \"", screen);
    }

    [Fact]
    public void AStoredHeroicDieShowsWithItsHero()
    {
        ViewTests.Fresh();
        NewGameDataContainer.Instance.Heroes.Add("Mage");
        string screen = ViewTests.Start("Loading", "call ExplorationPanel.ExploreClicked", "list");
        // After exploring, the Mage's heroic die is listed under the Mage's own dice.
        Assert.Contains("Mage Dice\n    Label \"Mage: \"\n    HeroicDie", screen);
    }

    [Fact]
    public void MixShowsThePotionTokenItHolds()
    {
        // The Witch is marked as purchased so she can be chosen, and the finally block clears
        // purchases again even if an assert fails.
        Platform.Store.SetPurchased("Witch");
        try
        {
            string screen = ViewTests.RunInSetup(
                "{\"Dungeon\": \"DragonsCave\", \"Heroes\": [\"Witch\"], \"InitialEncounters\": [\"Bandit\"], \"InitialDamage\": [3], "
                + "\"FixDice\": true, \"FixedStrengthDice\": [6], \"FixedAgilityDice\": [6]}",
                "click ContinueButton", "call ExplorationPanel.DoorClicked Bandit", "call EncounterPanel.EnterRoomClicked",
                "call RollDiceActivationView.RollClicked", "call Box0:ChallengeBoxView.PlaceDie", "call Box1:ChallengeBoxView.PlaceDie",
                "click ContinueButton", "call LootPanel.ExperienceClicked", "call Healing:SkillView.Clicked", "list");
            // After the encounter is won and experience taken, Healing with no wounds left reports
            // that it heals nothing and shows one held potion token.
            Assert.Contains("heal nothing. Potion tokens held: 1.\"", screen);
        }
        finally
        {
            Platform.Store.ClearPurchases();
        }
    }
}
