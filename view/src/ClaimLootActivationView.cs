/*
 * Shows the loot panel for a ClaimLootActivation and, while it is pending, the item popouts of
 * every active hero panel; choosing a loot type hands it to the activation with GiveInfo and then
 * proceeds. Deactivate closes the panel and hides the popouts again.
 */
using UnityEngine;
using Handelabra.OneDeckDungeon.Engine;
using Handelabra.OneDeckDungeon.Engine.Model;
using Handelabra.OneDeckDungeon.Engine.Controller;

namespace Handelabra.OneDeckDungeon.View
{
    public class ClaimLootActivationView : ActivationView
    {
        public LootPanel LootPanel;
        public HeroesPanel HeroesPanel;

        public override void Activate(Activation activation)
        {
            ClaimLootActivation claim = activation as ClaimLootActivation;
            
            this.LootPanel.ConfigureWithActivation(claim, (LootType type) => {
                claim.GiveInfo(type);
                this.ProceedWithActivation(activation);
            });

            foreach (HeroPanel heroPanel in this.HeroesPanel.ActiveHeroPanels)
            {
                heroPanel.ShowItemPopouts();
            }
        }

        public override bool Deactivate(Activation activation)
        {
            this.LootPanel.Deactivate(activation as ClaimLootActivation);

            foreach (HeroPanel heroPanel in this.HeroesPanel.ActiveHeroPanels)
            {
                heroPanel.HideItemPopouts();
            }

            return true;
        }

		public override void SetEnabled(Activation activation, bool enabled)
		{
            // Only the activation is passed on, not the enabled flag, so the panel works from what
            // the activation carries.
            this.LootPanel.UpdateActivationEnabled(activation as ClaimLootActivation);
        }
    }
}
