/*
 * Shows the current level and its experience, and shows a convert button while an
 * experience-to-potion activation is set. A click runs the callback stored by
 * ConfigureWithActivation, and Deactivate clears it and hides the button.
 */
using System;
using Handelabra.OneDeckDungeon.Engine.Controller;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// The party's level and experience; at the last level, experience can be turned into a
    /// potion token here.
    /// </summary>
    public class LevelPanel : MonoBehaviour
    {
        public TextMeshProUGUI Label;
        public Button ConvertButton;

        private Action _convert;

        public void Configure(GameController gc)
        {
            LevelController level = gc.CurrentLevelController;
            // A null ExperienceToLevelUp is shown as a dash, as in "Level 4: 3/- XP".
            Label.text = $"Level {level.LevelNumber}: {level.CurrentLevelExperiencePoints}/{level.ExperienceToLevelUp?.ToString() ?? "-"} XP";
        }

        public void ConfigureWithActivation(ConvertExperienceToPotionActivation activation, Action done)
        {
            _convert = done;
            ConvertButton.gameObject.SetActive(true);
            // The button is made visible first and is clickable only if the activation is enabled.
            UpdateActivationEnabled(activation);
        }

        public void ConvertClicked()
        {
            // Does nothing after Deactivate has cleared the callback.
            _convert?.Invoke();
        }

        public void Deactivate()
        {
            _convert = null;
            ConvertButton.gameObject.SetActive(false);
        }

        public void UpdateActivationEnabled(ConvertExperienceToPotionActivation activation)
        {
            ConvertButton.interactable = activation.IsEnabled;
        }
    }
}
