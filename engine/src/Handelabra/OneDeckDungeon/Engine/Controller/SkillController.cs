using System.Collections.Generic;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// A skill of a hero, or offered by an encounter card, with the controller of its effect.
    /// </summary>
    public class SkillController : BaseController
    {
        public SkillController(GameController gameController, Skill skill) : base(gameController)
        {
            this.Skill = skill;
            this.EffectController = EffectController.Create(gameController, skill.Effect, this);
            // A passive skill reacts to the game's actions on its own.
            if (skill.IsPassive)
            {
                this.EffectController.StartWatchingActions();
            }
        }

        public Skill Skill { get; private set; }
        public override BaseModel BaseModel => this.Skill;
        public string Identifier => this.Skill.Identifier;
        public string Title => this.Skill.Title;

        /// <summary>
        /// The type of die paid to use the skill; null for a free skill.
        /// </summary>
        public DieType? CostDieType => this.Skill.CostDieType;
        public bool IsFree => this.CostDieType == null;
        public bool IsUsableInBossFightOnly => this.Skill.IsUsableInBossFightOnly;
        public IEnumerable<EncounterType> EncounterTypes => this.Skill.EncounterTypes;
        public HeroCardController? OwnerHeroCardController => this.Skill.OwnerHeroCard == null ? null : FindHeroCardController(this.Skill.OwnerHeroCard);
        public EffectController EffectController { get; private set; }

        public override string ToString() => this.Identifier;
    }
}
