/*
 * Performs the swap as two moves. The old skill card goes to the discard and its skill loses its
 * owning hero. Then the new card goes to the hero's skill location and its skill takes that hero
 * as owner.
 */
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// A hero at the skill limit gives up a gained skill for a new one.
    /// </summary>
    public class ReplaceSkillAction : GameAction
    {
        public ReplaceSkillAction(
            GameController gameController,
            Game game,
            BaseController source,
            HeroCardController hero,
            EncounterCardController cardBeingReplaced,
            EncounterCardController newCard)
            : base(gameController, game, source)
        {
            this.Hero = hero;
            this.CardBeingReplaced = cardBeingReplaced;
            this.NewCard = newCard;
        }

        public HeroCardController Hero { get; private set; }
        public EncounterCardController CardBeingReplaced { get; private set; }
        public EncounterCardController NewCard { get; private set; }
        public SkillController SkillControllerBeingReplaced => this.CardBeingReplaced.SkillController;

        public override void DoAction()
        {
            MoveCard(this.CardBeingReplaced, this.Discard);
            // Clearing the owner means the discarded skill no longer belongs to the hero, and the
            // new skill's owner is set only after its card has moved.
            this.SkillControllerBeingReplaced.Skill.OwnerHeroCard = null;
            MoveCard(this.NewCard, this.Hero.SkillLocation);
            this.NewCard.SkillController.Skill.OwnerHeroCard = (HeroCard)this.Hero.Card;
        }
    }
}
