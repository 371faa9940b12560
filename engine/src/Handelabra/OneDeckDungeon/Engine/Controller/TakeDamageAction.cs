/*
 * Adds wounds to one hero, keeps the party's boss-fight damage tally, and after the action checks
 * every hero for defeat.
 */
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// Wounds a hero; a hero whose wounds reach their health loses the game for the party.
    /// </summary>
    public class TakeDamageAction : GameAction
    {
        public TakeDamageAction(
            GameController gameController,
            Game game,
            BaseController source,
            HeroCardController? hero,
            int amountOfDamage,
            TakeDamageReason reason)
            : base(gameController, game, source)
        {
            this.HeroTakingDamage = hero;
            this.AmountOfDamage = amountOfDamage;
            this.TakeDamageReason = reason;
        }

        public HeroCardController? HeroTakingDamage { get; private set; }
        /// <summary>
        /// Settable after construction, so the amount applied is whatever this holds when DoAction
        /// runs.
        /// </summary>
        public int AmountOfDamage { get; set; }
        public TakeDamageReason TakeDamageReason { get; private set; }

        public override void DoAction()
        {
            ((HeroCard)this.HeroTakingDamage.Card).Wounds += this.AmountOfDamage;
            if (IsCurrentChallengeBoss())
            {
                this.Game.DamageTakenDuringBossFight += this.AmountOfDamage;
            }
        }

        protected override void AfterAction()
        {
            // Any hero can end the game, not only the one hit. For example, a hero with health 5
            // and wounds 3 who takes 2 reaches 5 and loses. The IsGameOver check keeps GameOver
            // from being called a second time.
            if (!this.IsGameOver && this.HeroCardControllers.Any(h => h.Wounds >= h.Health))
            {
                GameOver(EndingResult.LoseHeroesDefeated);
            }
        }
    }
}
