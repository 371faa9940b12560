/*
 * Keeps a skill on offer to its owning hero while it can be used, and uses it with the die that
 * hero paid. CanBeEnabledNow gates the offer and Complete carries it out.
 */
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// A skill the hero may use now, paying a die of its cost type unless it is free.
    /// </summary>
    public class SkillActivation : Activation
    {
        public SkillActivation(GameController gameController, SkillController skillController) : base(gameController, skillController, skillController.OwnerHeroCardController.ToEnumerable(), null)
        {
            this.SkillController = skillController;
        }

        public SkillController SkillController { get; private set; }
        public Die? PaymentDie { get; private set; }
        public override bool IsPersistent => true;

        public override bool CanBeEnabledNow()
        {
            var effect = this.SkillController.EffectController;
            // All of these must hold: the effect is usable now, it is not blocked by a peril, it
            // has no activation of its own already open, and the skill is free or affordable. A
            // Magic-cost skill is not offered to an owner whose only Magic die has no current
            // value, even if a rolled Strength die is present.
            return effect.CanBeActivatedNow() && effect.CanBeEnabledNow() && !effect.IsEffectLimitedByPeril()
                && !effect.IsActivated<Activation>(a => a.Source == effect)
                && (this.SkillController.IsFree || this.SkillController.OwnerHeroCardController.DicePool.Dice.Any(d => d.HasCurrentValue && d.DieType == this.SkillController.CostDieType));
        }

        public void GiveInfo(Die paymentDie)
        {
            this.PaymentDie = paymentDie;
        }

        public override void Complete()
        {
            this.GameController.UseSkill(this.SkillController, this.PaymentDie?.ToEnumerable(), null);
            // Cleared so the next use starts with no die.
            this.PaymentDie = null;
        }
    }
}
