using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// At the last level, the experience under it becomes a potion token.
    /// </summary>
    public class ConvertExperienceToPotionAction : GameAction
    {
        public ConvertExperienceToPotionAction(GameController gameController, Game game, BaseController source) : base(gameController, game, source)
        {
        }

        public override void DoAction()
        {
            MoveCards(this.CurrentLevelController.ExperienceLocation.CardControllers, this.Discard);
            AdjustPotionTokens(1);
        }
    }
}
