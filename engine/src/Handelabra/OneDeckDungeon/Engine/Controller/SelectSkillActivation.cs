/*
 * Turns each skill into an effect choice that carries the skill's title, does nothing and records
 * the skill's position, so the inherited effect selection does the asking.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// Choose one of the skills, offered as the choices of the effect that asks.
    /// </summary>
    public class SelectSkillActivation : SelectEffectActivation
    {
        public SelectSkillActivation(
            GameController gameController,
            BaseController source,
            IEnumerable<SkillController> choices,
            SelectSkillReason reason,
            Action<SelectSkillActivation> response,
            IEnumerable<HeroCardController> decisionMakers)
            : base(gameController, source, choices.Select((skill, i) => new EffectChoice(skill.Title, () => { }, i)), decisionMakers, a => response((SelectSkillActivation)a))
        {
            this.SkillChoices = choices.ToList();
            this.SelectSkillReason = reason;
        }

        public IEnumerable<SkillController> SkillChoices { get; private set; }
        public SelectSkillReason SelectSkillReason { get; private set; }
        /// <summary>
        /// Maps the chosen effect back by index: with skills A, B, C and choice index 1 this gives
        /// B. With no choice the index is -1, and ElementAtOrDefault gives null.
        /// </summary>
        public SkillController? SelectedSkill => this.SkillChoices.ElementAtOrDefault(this.SelectedChoice?.ChoiceIndex ?? -1);

        public void GiveInfo(SkillController skill)
        {
            // This relies on both lists keeping the order of the same choices.
            GiveInfo(this.EffectChoices.ElementAt(this.SkillChoices.IndexOf(skill)));
        }
    }
}
