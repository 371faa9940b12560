using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class HeroCardController : CardController
    {
        public HeroCardController(GameController gameController, HeroCard heroCard) : base(gameController, heroCard)
        {
        }

        private HeroCard HeroCard => (HeroCard)this.Card;

        /// <summary>
        /// 1 for the solo side, 2 for the two-hero side.
        /// </summary>
        public int CardSide => this.HeroCard.CardSide;
        public int Health => this.HeroCard.Side.Health;
        public int Wounds => this.HeroCard.Wounds;
        public int NumberOfPoisonTokens => this.HeroCard.Tokens.PoisonTokens;

        public LocationController DicePool => FindLocationController(this.HeroCard.DicePool);
        public LocationController ItemLocation => FindLocationController(this.HeroCard.ItemLocation);
        public LocationController SkillLocation => FindLocationController(this.HeroCard.SkillLocation);
        public LocationController Tokens => FindLocationController(this.HeroCard.Tokens);
    }
}
