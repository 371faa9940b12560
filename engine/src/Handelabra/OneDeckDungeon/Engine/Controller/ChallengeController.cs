/*
 * Wraps a challenge model. At construction it builds a controller for each of the challenge's
 * boxes and, if the challenge has an effect, a controller for that effect. The effect controller
 * stays null when there is no effect, which HasEffect reports.
 */
using System.Collections.Generic;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// The challenge of a foe, a peril or the boss, with controllers for its boxes.
    /// </summary>
    public class ChallengeController : BaseController
    {
        public ChallengeController(GameController gameController, Challenge challenge) : base(gameController)
        {
            this.Challenge = challenge;
            this.ChallengeBoxControllers = CreateChallengeBoxControllers(challenge.ChallengeBoxes);
            // This challenge is the effect's owner, so the effect counts as in play only while
            // this is the current challenge.
            this.EffectController = EffectController.Create(gameController, challenge.Effect, this);
        }

        protected Challenge Challenge { get; private set; }
        public override BaseModel BaseModel => this.Challenge;

        public string Identifier => this.Challenge.Identifier;
        public string Title => this.Challenge.Title;
        public bool IsBoss => this.Challenge.IsBoss;
        public IEnumerable<ChallengeBoxController> ChallengeBoxControllers { get; private set; }
        public EffectController? EffectController { get; private set; }
        public bool HasEffect => this.EffectController != null;
    }
}
