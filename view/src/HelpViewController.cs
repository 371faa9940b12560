/*
 * Opens the help scene over the scenes already loaded and fills it with text for a game state. The
 * state passes through a static field, since the screen's instance is created by the scene load
 * and reads the field in its Start. Closing unloads the help scene when the Loading scene is
 * present, and otherwise moves on to the new-game screen.
 */
using System.Collections.Generic;
using Handelabra.OneDeckDungeon.Engine;
using TMPro;
using UnityEngine.SceneManagement;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// The help screen, shown over the game for the state the game is in.
    /// </summary>
    public class HelpViewController : ViewController
    {
        private static readonly Dictionary<StateType, string> Help = new Dictionary<StateType, string>
        {
            { StateType.ChooseDungeonOption, "Explore to add doors, open a door to face what is behind it, or take the stairs once the deck is spent." },
            { StateType.UseSkillsPlaceDice, "Place dice in the challenge boxes and use skills, potions and heroic feats; uncovered boxes cost wounds and time." },
            { StateType.Loot, "Take the card as an item, a skill or experience." },
            { StateType.ResistPoison, "Roll the poison die: a roll no higher than your poison tokens wounds you." },
        };

        private static StateType _state;

        public TextMeshProUGUI TitleLabel;
        public TextMeshProUGUI BodyLabel;

        public static void ShowForGameState(StateType state)
        {
            _state = state;
            // If help is already loaded, only _state changes; the open screen's labels were set in
            // Start and stay as they are.
            if (!SceneManager.GetSceneByName("Help").isLoaded)
            {
                SceneManager.LoadScene("Help", LoadSceneMode.Additive);
            }
        }

        private void Start()
        {
            TitleLabel.text = "Help: " + _state;
            // A state with no entry gets a general prompt.
            BodyLabel.text = Help.TryGetValue(_state, out string text) ? text : "Answer the decision the game shows to go on.";
        }

        /// <summary>
        /// Help shown as the first screen, with no game under it, is followed by the new-game screen.
        /// </summary>
        public void CloseClicked()
        {
            if (SceneManager.GetSceneByName("Loading").isLoaded)
            {
                SceneManager.UnloadSceneAsync("Help");
            }
            else
            {
                MenuController.PushViewController("NewGame");
            }
        }
    }
}
