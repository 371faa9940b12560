/*
 * Holds the new-game choices in one static instance. CreateInstance replaces that instance on each
 * call and starts the difficulty from the saved preference, or Normal when none is saved. The
 * potion starts as Healing, and the hero list and checklist dictionary start empty.
 */
using System.Collections.Generic;
using Handelabra.OneDeckDungeon.Engine;
using Handelabra.OneDeckDungeon.Engine.Model;
using UnityEngine;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// The choices made on the new-game screen, kept for the game screen.
    /// </summary>
    public class NewGameDataContainer
    {
        public static NewGameDataContainer Instance { get; private set; }

        public static NewGameDataContainer CreateInstance()
        {
            // The difficulty is saved in preferences as its integer value and cast back here.
            Instance = new NewGameDataContainer { Difficulty = (Difficulty)PlayerPrefs.GetInt("DifficultyLevel", (int)Difficulty.Normal) };
            return Instance;
        }

        public Campaign Campaign;
        public Difficulty Difficulty;
        public bool IsTutorial;
        public string Potion = "Healing";
        public List<string> Heroes = new List<string>();
        public string Dungeon;
        public Dictionary<string, Checklist> Checklists = new Dictionary<string, Checklist>();
    }
}
