/*
 * Healing is capped at the hero's current wounds and written to the wound count on the hero card.
 * Whatever is left over goes to poison only when the caller says poison counts.
 */
using System;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// Heals a hero's wounds; healing left over removes poison tokens where poison counts.
    /// </summary>
    public class HealDamageAction : GameAction
    {
        public HealDamageAction(GameController gameController, Game game, BaseController source, HeroCardController hero, int amount, bool poisonIsUsableHealing) : base(gameController, game, source)
        {
            this.HeroBeingHealed = hero;
            this.AmountOfHealing = amount;
            this.PoisonIsUsableHealing = poisonIsUsableHealing;
        }

        public HeroCardController HeroBeingHealed { get; private set; }
        public int AmountOfHealing { get; private set; }
        public bool PoisonIsUsableHealing { get; private set; }

        public override void DoAction()
        {
            // Example: healing 5 on a hero with 3 wounds heals 3 and leaves 2 over; with 0 wounds
            // nothing is healed and all 5 are left over.
            int healed = Math.Min(this.AmountOfHealing, this.HeroBeingHealed.Wounds);
            ((HeroCard)this.HeroBeingHealed.Card).Wounds -= healed;
            if (this.PoisonIsUsableHealing && this.AmountOfHealing > healed)
            {
                // The leftover is passed with the hero's tokens as source and a null destination,
                // so the tokens are taken off the hero rather than moved elsewhere.
                MovePoisonTokens(this.HeroBeingHealed.Tokens, null, this.AmountOfHealing - healed, MovePoisonTokensReason.RemoveFromHero);
            }
        }
    }
}
