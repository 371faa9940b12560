/*
 * Gives a hero the skill on an encounter card. The whole card moves to the hero's skill location,
 * and the skill model then records that hero's card as its owner.
 */
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class GainSkillAction : GameAction
    {
        public GainSkillAction(
            GameController gameController,
            Game game,
            BaseController source,
            HeroCardController hero,
            EncounterCardController encounterCardWithSkill)
            : base(gameController, game, source)
        {
            this.Hero = hero;
            this.EncounterCardWithSkill = encounterCardWithSkill;
        }

        public HeroCardController Hero { get; private set; }
        public EncounterCardController EncounterCardWithSkill { get; private set; }
        public SkillController SkillBeingGained => this.EncounterCardWithSkill.SkillController;

        public override void DoAction()
        {
            MoveCard(this.EncounterCardWithSkill, this.Hero.SkillLocation);
            // The skill is reached through the encounter's SkillController, so the card given must
            // carry a skill; for a card without one, that controller is null.
            this.SkillBeingGained.Skill.OwnerHeroCard = (HeroCard)this.Hero.Card;
        }
    }
}
