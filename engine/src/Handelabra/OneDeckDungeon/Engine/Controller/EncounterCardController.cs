/*
 * Wraps an encounter card for the engine. Building it creates a skill controller for the card's
 * skill, if there is one, and a foe or peril challenge controller chosen by the card's encounter
 * type, and registers both with the game controller. The other members read through to the card
 * model. The potion reward is looked up among controllers that are already registered, not created
 * here.
 */
using System.Collections.Generic;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// A foe or peril card of the dungeon deck, with the controller of its challenge.
    /// </summary>
    public class EncounterCardController : CardController
    {
        public EncounterCardController(GameController gameController, EncounterCard encounterCard) : base(gameController, encounterCard)
        {
            this.SkillController = encounterCard.Skill == null ? null : this.GameController.Add(new SkillController(gameController, encounterCard.Skill));
            // The explicit type argument gives the conditional a common type for its two branches.
            // Any encounter type other than Foe gets a PerilController, and FoeController or
            // PerilController then returns null for the other kind.
            this.ChallengeController = this.GameController.Add<ChallengeController>(encounterCard.EncounterType == EncounterType.Foe
                ? new FoeController(gameController, encounterCard.Challenge)
                : new PerilController(gameController, encounterCard.Challenge));
        }

        private EncounterCard EncounterCard => (EncounterCard)this.Card;

        public EncounterType EncounterType => this.EncounterCard.EncounterType;
        public bool IsFoe => this.EncounterType == EncounterType.Foe;
        public bool IsPeril => this.EncounterType == EncounterType.Peril;
        public int ExperiencePoints => this.EncounterCard.ExperiencePoints;
        public bool IsDoorOpen => this.EncounterCard.IsDoorOpen;
        public string ExpansionIdentifier => this.EncounterCard.ExpansionIdentifier;

        public ChallengeController ChallengeController { get; private set; }
        public FoeController FoeController => this.ChallengeController as FoeController;
        public PerilController PerilController => this.ChallengeController as PerilController;

        /// <summary>
        /// The skill offered as loot; a card without one offers its potion instead.
        /// </summary>
        public SkillController? SkillController { get; private set; }
        public bool HasSkillReward => this.SkillController != null;
        /// <summary>
        /// Resolved on each read through GameController.FindController. It is null when the card
        /// has no potion or when no controller is registered for that potion.
        /// </summary>
        public PotionController? PotionController => this.EncounterCard.Potion == null ? null : (PotionController)this.GameController.FindController(this.EncounterCard.Potion);
        public bool HasPotionReward => this.PotionController != null;
        public IEnumerable<Item> Items => this.EncounterCard.Items;
    }
}
