/*
 * A game action that adds a signed amount to a single potion token count. That count is the one on
 * the given heroic feat when one was passed, otherwise the party's count on the game.
 * BaseController.AdjustPotionTokens builds it and runs it through GameController.DoAction.
 */
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// Changes the party's potion tokens, or those stored on a heroic feat.
    /// </summary>
    public class AdjustPotionTokensAction : GameAction
    {
        public AdjustPotionTokensAction(
            GameController gameController,
            Game game,
            BaseController source,
            int adjustment,
            HeroicFeatController? heroicFeatController)
            : base(gameController, game, source)
        {
            // Signed: PotionTokens 3 with an adjustment of -1 becomes 2.
            this.PotionTokensAdjustment = adjustment;
            this.HeroicFeatController = heroicFeatController;
        }

        public int PotionTokensAdjustment { get; private set; }
        public HeroicFeatController? HeroicFeatController { get; private set; }
        public bool IsAdjustingOnHeroicFeatController => this.HeroicFeatController != null;

        public override void DoAction()
        {
            if (this.IsAdjustingOnHeroicFeatController)
            {
                this.HeroicFeatController.HeroicFeat.PotionTokens += this.PotionTokensAdjustment;
            }
            else
            {
                this.Game.PotionTokens += this.PotionTokensAdjustment;
            }
        }
    }
}
