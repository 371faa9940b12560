using System;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class SelectSkillActivation : Activation
    {
        public SelectSkillActivation(GameController gameController, BaseController source, IEnumerable<SkillController> choices, SelectSkillReason reason, Action<SelectSkillActivation> response, IEnumerable<HeroCardController> decisionMakers) : base(gameController, source, decisionMakers, a => response((SelectSkillActivation)a))
        {
            this.SkillChoices = choices.ToList();
            this.SelectSkillReason = reason;
        }

        public IEnumerable<SkillController> SkillChoices { get; private set; }
        public SelectSkillReason SelectSkillReason { get; private set; }
        public SkillController? SelectedSkill { get; private set; }

        public void GiveInfo(SkillController skill)
        {
            this.SelectedSkill = skill;
        }
    }
}
