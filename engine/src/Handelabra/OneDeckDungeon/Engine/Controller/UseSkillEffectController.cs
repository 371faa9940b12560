/*
 * Lets the owner hero use one of their own pending skill activations without paying, then runs the
 * child effect after that skill. DoEffect gathers those activations and offers their skills in a
 * selection. The response removes the chosen skill's pending activation and uses the skill.
 * Because child effects are not run straight after activations, the child effect runs from the
 * UseSkill callback instead.
 */
using Handelabra.OneDeckDungeon.Engine.Controller;
using Handelabra.OneDeckDungeon.Engine.Model;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class UseSkillEffectController : EffectController
    {
        public override bool DoChildEffectImmediatelyAfterActivations
        {
            get
            {
                return false;
            }
        }

        public UseSkillEffectController(GameController gameController, Effect effect) : base(gameController, effect)
        {

        }

        public override void DoEffect()
        {
            IEnumerable<SkillController> skills = FindActivations<SkillActivation>((SkillActivation a) => a.SkillController.OwnerHeroCardController == OwnerHeroCardController).Select((SkillActivation a) => a.SkillController);

            ActivateSelectSkill(skills, SelectSkillReason.UseSkillWithoutPaying, UseSkillWithoutPayingResponse, OwnerHeroCardController.ToEnumerable());
        }

        private void UseSkillWithoutPayingResponse(SelectSkillActivation activation)
        {
            SkillController skill = activation.SelectedSkill;

            if(skill != null)
            {
                SkillActivation skillActivation = FindActivations<SkillActivation>((SkillActivation a) => a.SkillController == skill).FirstOrDefault();

                if (skillActivation != null)
                {
                    // Removes the chosen skill's pending activation before it is used for free.
                    Deactivate(skillActivation);
                }

                UseSkill(skill, null, (GameAction ga) => DoChildEffect());
            }
            else
            {
                // With no selected skill, nothing is used and the child effect does not run.
                Log.Warning("UseSkillEffectController.UseSkillWithoutPayingResponse() has returned a null SkillController.");
            }
        }
    }
}
