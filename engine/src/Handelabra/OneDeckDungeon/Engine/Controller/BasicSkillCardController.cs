/*
 * Card controller for a basic skill card: when the card defines a skill, a SkillController for it
 * is created and registered with GameController; otherwise SkillController stays null.
 */
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class BasicSkillCardController : CardController
    {
        public BasicSkillCardController(GameController gameController, BasicSkillCardDefinition basicSkillCard) : base(gameController, basicSkillCard)
        {
            this.SkillController = basicSkillCard.Skill == null ? null : this.GameController.Add(new SkillController(gameController, basicSkillCard.Skill));
        }

        public SkillController? SkillController { get; private set; }
    }
}
