/*
 * Shows as many hero panels as there are heroes, in order, and finds the panel, skill, heroic feat
 * or item view for a hero's controller. Lookups and refreshes cover only these active panels. A
 * card choice turns on the select buttons of the panels whose card is offered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine;
using Handelabra.OneDeckDungeon.Engine.Controller;
using UnityEngine;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// One panel a hero in the game; a choice of heroes is made by selecting a panel.
    /// </summary>
    public class HeroesPanel : MonoBehaviour
    {
        public HeroPanel[] HeroPanels;

        private int _numberOfHeroes;

        /// <summary>
        /// Take leaves out the panels beyond the hero count, so lookups never return a hidden
        /// panel.
        /// </summary>
        public IEnumerable<HeroPanel> ActiveHeroPanels => HeroPanels.Take(_numberOfHeroes);

        public void Configure(GameController gc)
        {
            _numberOfHeroes = gc.NumberOfHeroes;
            // With two heroes and four panels, panels 0 and 1 are configured and panels 2 and 3
            // are hidden.
            for (int i = 0; i < HeroPanels.Length; i++)
            {
                HeroPanels[i].gameObject.SetActive(i < _numberOfHeroes);
                if (i < _numberOfHeroes)
                {
                    HeroPanels[i].Configure(gc.HeroCardControllers.ElementAt(i), true);
                }
            }
        }

        public void Refresh()
        {
            foreach (HeroPanel panel in ActiveHeroPanels)
            {
                // Each panel is reconfigured with its own card, so it shows the hero's current
                // state.
                panel.Configure(panel.Card, true);
            }
        }

        public HeroCardView FindHeroPanel(HeroCardController hero) => ActiveHeroPanels.FirstOrDefault(p => p.Card == hero);
        public SkillView FindSkillView(SkillController skill) => ActiveHeroPanels.SelectMany(p => p.SkillViews).FirstOrDefault(v => v.Controller == skill);
        public SkillView FindHeroicFeatView(HeroicFeatController heroicFeat) => ActiveHeroPanels.Select(p => p.HeroicFeatView).FirstOrDefault(v => v.Controller == heroicFeat);
        /// <summary>
        /// Gives null when the hero has no panel or the item has no view.
        /// </summary>
        public ItemView FindItemView(HeroCardController hero, Item item) => ActiveHeroPanels.FirstOrDefault(p => p.Card == hero)?.ItemViews.FirstOrDefault(v => v.Item == item);

        public void ConfigureWithSelectCardActivation(SelectCardActivation activation, Action<CardController> chosen)
        {
            foreach (HeroPanel panel in ActiveHeroPanels)
            {
                // A card not offered, or an activation that is disabled, passes null, which hides
                // that panel's button.
                panel.ConfigureWithSelection(activation.CardChoices.Contains(panel.Card) && activation.IsEnabled ? chosen : null);
            }
        }

        public void Deactivate(SelectCardActivation activation)
        {
            // Clears every active panel, whatever activation is passed.
            foreach (HeroPanel panel in ActiveHeroPanels)
            {
                panel.ConfigureWithSelection(null);
            }
        }
    }
}
