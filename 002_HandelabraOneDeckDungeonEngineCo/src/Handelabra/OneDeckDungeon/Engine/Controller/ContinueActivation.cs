using System;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// Go on without taking the other choices offered with it.
    /// </summary>
    public class ContinueActivation : Activation
    {
        public ContinueActivation(GameController gameController, BaseController source, ContinueReason reason, Action<Activation> response) : base(gameController, source, gameController.HeroCardControllers, response)
        {
            this.ContinueReason = reason;
        }

        public ContinueReason ContinueReason { get; private set; }
    }
}
