/*
 * Logs the skill's use, records each payment die's type and value on the effect, discards the paid
 * dice, and then runs the effect.
 */
using System.Collections.Generic;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// Uses a skill: its payment dice are spent, then its effect is carried out.
    /// </summary>
    public class UseSkillAction : GameAction
    {
        public UseSkillAction(GameController gameController, Game game, BaseController source, SkillController skill, IEnumerable<Die>? paymentDice) : base(gameController, game, source)
        {
            this.SkillBeingUsed = skill;
            // A null payment becomes an empty list, as it is for a free skill.
            this.PaymentDice = paymentDice?.ToList() ?? new List<Die>();
        }

        public SkillController SkillBeingUsed { get; private set; }
        public IEnumerable<Die> PaymentDice { get; private set; }

        public override void DoAction()
        {
            this.Journal.Entries.Add(new UseSkillJournalEntry(this.Game, this.SkillBeingUsed.Skill));
            // Captured before DiscardDice so the effect still has the paid types and values after
            // the dice are discarded.
            this.SkillBeingUsed.EffectController.PaymentDice = this.PaymentDice.Select(d => new DieCombo(d.DieType, d.CurrentValue)).ToList();
            DiscardDice(this.PaymentDice);
            this.SkillBeingUsed.EffectController.DoEffect();
        }
    }
}
