using System;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// Go on without taking the other choices offered with it.
    /// </summary>
    public class ContinueActivation : Activation
    {
        public ContinueActivation(GameController gameController, BaseController source, ContinueReason reason, Action<Activation> response)
            : base(gameController, source, gameController.HeroCardControllers, response)
        {
            this.ContinueReason = reason;
        }

        public ContinueReason ContinueReason { get; private set; }

        /// <summary>
        /// Ending the encounter is offered all through placing dice, so it stays beside the choices
        /// raised meanwhile; the game still waits for it, as for every continue.
        /// </summary>
        public override bool IsPersistent => this.ContinueReason == ContinueReason.EndEncounter;
    }
}
