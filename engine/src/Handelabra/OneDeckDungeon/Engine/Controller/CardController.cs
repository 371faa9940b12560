/*
 * Controller that wraps one Card model. It exposes the card's identifiers, title and type and
 * reports the card as its BaseModel. It also offers as-casts to the encounter and hero controller
 * kinds, which give null for any other kind.
 */
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class CardController : BaseController
    {
        public CardController(GameController gameController, Card card) : base(gameController)
        {
            this.Card = card;
        }

        public Card Card { get; private set; }
        public override BaseModel BaseModel => this.Card;

        public string Identifier => this.Card.Identifier;
        public string InstanceIdentifier => this.Card.InstanceIdentifier;
        public string Title => this.Card.Title;
        public CardType CardType => this.Card.CardType;
        public bool IsEncounter => this.CardType == CardType.EncounterCard;
        public bool IsHero => this.CardType == CardType.Hero;

        public EncounterCardController ToEncounter() => this as EncounterCardController;
        public HeroCardController ToHero() => this as HeroCardController;

        /// <summary>
        /// Prints the card identifier, not the instance identifier, so two copies of one card print
        /// alike.
        /// </summary>
        public override string ToString() => this.Identifier;
    }
}
