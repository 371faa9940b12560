/*
 * Runs two steps of claiming loot on one panel. ClaimLootActivation enables the three loot-type
 * buttons, which pass the chosen type to its callback. TakeNewLootActivation disables those
 * buttons and lists the hero's cards by index, so that Replace can give one up. Each step has its
 * own fields, cleared by its own Deactivate overload, which also hides the panel.
 */
using System;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine;
using Handelabra.OneDeckDungeon.Engine.Controller;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// The defeated encounter is taken as an item, a skill or experience; a hero at the limit
    /// picks a card to give up for it, or declines it.
    /// </summary>
    public class LootPanel : MonoBehaviour
    {
        public TextMeshProUGUI Label;
        public Button ItemButton;
        public Button SkillButton;
        public Button ExperienceButton;

        private Action<LootType> _chosen;
        private TakeNewLootActivation _takeNewLoot;
        private Action _done;

        public void ConfigureWithActivation(ClaimLootActivation activation, Action<LootType> chosen)
        {
            _chosen = chosen;
            gameObject.SetActive(true);
            Label.text = $"Claim {activation.Encounter.Title}";
            UpdateActivationEnabled(activation);
        }

        public void ItemClicked() => _chosen?.Invoke(LootType.Item);
        public void SkillClicked() => _chosen?.Invoke(LootType.Skill);
        public void ExperienceClicked() => _chosen?.Invoke(LootType.ExperiencePoints);

        public void UpdateActivationEnabled(ClaimLootActivation activation)
        {
            // One chained assignment sets all three buttons to the activation's enabled state.
            ItemButton.interactable = SkillButton.interactable = ExperienceButton.interactable = activation.IsEnabled;
        }

        public void Deactivate(ClaimLootActivation activation)
        {
            _chosen = null;
            gameObject.SetActive(false);
        }

        public void ConfigureWithActivation(TakeNewLootActivation activation, Action done)
        {
            _takeNewLoot = activation;
            _done = done;
            gameObject.SetActive(true);
            // The type buttons stay visible but inert during replacement, since that choice goes
            // through Replace.
            ItemButton.interactable = SkillButton.interactable = ExperienceButton.interactable = false;
            // Items or skills are listed by loot type, and the numbers shown are the indexes
            // Replace expects, in the same order.
            var cards = (activation.LootType == LootType.Item ? activation.Hero.ItemLocation : activation.Hero.SkillLocation).CardControllers;
            Label.text = $"{activation.Hero.Title} is at the limit; replace one of: {string.Join(", ", cards.Select((c, i) => $"{i}: {c.Title}"))}";
        }

        /// <summary>
        /// Gives up the card at the index for the new loot; a negative index declines the loot.
        /// </summary>
        public void Replace(int index)
        {
            if (_takeNewLoot != null)
            {
                // The location is picked again by the same loot-type test used when the list was
                // shown, so indexes line up.
                var location = _takeNewLoot.LootType == LootType.Item ? _takeNewLoot.Hero.ItemLocation : _takeNewLoot.Hero.SkillLocation;
                // A negative index skips GiveInfo but still calls done, which declines the loot. A
                // non-negative index must be below the number of listed cards.
                if (index >= 0)
                {
                    _takeNewLoot.GiveInfo(location.CardControllers.ElementAt(index));
                }
                // Outside the replacement step _takeNewLoot is null, and the whole call does
                // nothing.
                _done?.Invoke();
            }
        }

        public void Deactivate(TakeNewLootActivation activation)
        {
            _takeNewLoot = null;
            _done = null;
            gameObject.SetActive(false);
        }
    }
}
