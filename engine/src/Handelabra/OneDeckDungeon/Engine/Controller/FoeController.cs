/*
 * The foe kind of challenge controller; it adds nothing to the base challenge controller.
 */
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class FoeController : ChallengeController
    {
        public FoeController(GameController gameController, Challenge challenge) : base(gameController, challenge)
        {
        }
    }
}
