/*
 * Exposes a StairsCard's token count and body text read-only to controller code, reading the
 * card's current values on each access rather than caching them.
 */
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class StairsCardController : CardController
    {
        private StairsCard StairsCard
        {
            // The cast throws if Card is not a StairsCard.
            get { return (StairsCard)Card; }
        }

        public int NumberOfTokens
        {
            get { return StairsCard.TokenCount; }
        }

        public string Body
        {
            get { return StairsCard.Body; }
        }

        public StairsCardController(GameController gameController, StairsCard stairsCard) : base(gameController, stairsCard)
        {
        }
    }
}
