/*
 * Hands a take-new-loot activation to the loot panel, which calls back to proceed with it, and
 * asks the panel to tear the activation down on deactivation, always reporting success.
 */
using Handelabra.OneDeckDungeon.Engine.Controller;

namespace Handelabra.OneDeckDungeon.View
{
    public class TakeNewLootActivationView : ActivationView
    {
        public LootPanel LootPanel;

        public override void Activate(Activation activation)
        {
            TakeNewLootActivation take = activation as TakeNewLootActivation;
            LootPanel.ConfigureWithActivation(take, () => ProceedWithActivation(take));
        }

        public override bool Deactivate(Activation activation)
        {
            TakeNewLootActivation take = activation as TakeNewLootActivation;
            LootPanel.Deactivate(take);
            return true;
        }
    }
}
