using System;
using System.Collections.Generic;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// A decision the players must make. The view gives the answer, then calls Proceed.
    /// </summary>
    public abstract class Activation
    {
        private Action<Activation>? _response;

        protected Activation(GameController gameController, BaseController source, IEnumerable<HeroCardController> decisionMakers, Action<Activation>? response)
        {
            this.GameController = gameController;
            this.Source = source;
            this.DecisionMakers = decisionMakers;
            this._response = response;
        }

        public GameController GameController { get; private set; }
        public BaseController Source { get; private set; }
        public IEnumerable<HeroCardController> DecisionMakers { get; private set; }
        public bool IsEnabled { get; private set; } = true;

        /// <summary>
        /// A persistent activation stays while its state lasts and does not hold the game up.
        /// </summary>
        public virtual bool IsPersistent => false;

        /// <summary>
        /// Whether the activation can be answered now; the game updates IsEnabled from it.
        /// </summary>
        public virtual bool CanBeEnabledNow() => true;

        public void SetEnabled(bool enabled)
        {
            this.IsEnabled = enabled;
        }

        public IEnumerable<BaseController> GetSourcesRecursive() => GameAction.GetSourcesRecursive(this.Source);

        public void Proceed()
        {
            this.GameController.Proceed(this);
        }

        /// <summary>
        /// Carries out the answer, then runs the response of whoever raised the activation.
        /// </summary>
        public virtual void Complete()
        {
            this._response?.Invoke(this);
        }
    }
}
