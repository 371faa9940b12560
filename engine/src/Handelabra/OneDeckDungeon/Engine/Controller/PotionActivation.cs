namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// Use a potion with a potion token.
    /// </summary>
    public class PotionActivation : Activation
    {
        private bool _isPersistent;

        public PotionActivation(GameController gameController, BaseController source, PotionController potion, bool isPersistent)
            : base(gameController, source, gameController.HeroCardControllers, null)
        {
            this.PotionController = potion;
            this._isPersistent = isPersistent;
        }

        public PotionController PotionController { get; private set; }
        public override bool IsPersistent => this._isPersistent;

        /// <summary>
        /// A potion whose effect waits for a condition (the Elixir, on another potion) is not drunk on its own.
        /// </summary>
        public override bool CanBeEnabledNow() => this.GameController.HasPotionTokenToSpend
            && this.PotionController.EffectController.IsConditionMet()
            && this.PotionController.EffectController.CanBeActivatedNow() && this.PotionController.EffectController.CanBeEnabledNow();

        public override void Complete()
        {
            this.GameController.DoAction(new UsePotionAction(this.GameController, this.GameController.Game, this.Source, this.PotionController, false));
        }
    }
}
