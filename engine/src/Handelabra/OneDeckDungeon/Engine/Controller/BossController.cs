/*
 * Challenge controller used for boss challenges, with no behavior of its own beyond
 * ChallengeController's.
 */
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class BossController : ChallengeController
    {
        public BossController(GameController gameController, Challenge challenge) : base(gameController, challenge)
        {
        }
    }
}
