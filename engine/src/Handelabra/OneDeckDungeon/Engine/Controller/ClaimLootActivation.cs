/*
 * A choice answered by a hero that carries the defeated encounter's controller. The response
 * receives this activation cast to its own type, so it can read the LootType set through GiveInfo.
 */
using System;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// Take the defeated encounter as an item, a skill or experience.
    /// </summary>
    public class ClaimLootActivation : Activation
    {
        public ClaimLootActivation(
            GameController gameController,
            BaseController source,
            EncounterCardController encounter,
            Action<ClaimLootActivation> response)
            : base(gameController, source, gameController.HeroCardControllers, a => response((ClaimLootActivation)a))
        {
            this.Encounter = encounter;
        }

        public EncounterCardController Encounter { get; private set; }
        /// <summary>
        /// Holds the enum's default value until GiveInfo is called.
        /// </summary>
        public LootType LootType { get; private set; }

        public void GiveInfo(LootType lootType)
        {
            this.LootType = lootType;
        }
    }
}
