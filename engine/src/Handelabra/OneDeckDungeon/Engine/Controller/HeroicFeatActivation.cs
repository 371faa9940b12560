/*
 * Offers a hero's heroic feat as a choice to that hero alone, and runs the feat's effect when
 * completed. It can be enabled only while the feat allows activation and enabling, and while no
 * activation sourced from the feat is already active, so the same feat is never offered twice at
 * once.
 */
namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class HeroicFeatActivation : Activation
    {
        private bool _isPersistent;

        public HeroicFeatActivation(GameController gameController, BaseController source, HeroicFeatController heroicFeat, bool isPersistent)
            : base(gameController, source, heroicFeat.OwnerHeroCardController.ToEnumerable(), null)
        {
            this.HeroicFeatController = heroicFeat;
            this._isPersistent = isPersistent;
        }

        public HeroicFeatController HeroicFeatController { get; private set; }
        public override bool IsPersistent => this._isPersistent;

        public override bool CanBeEnabledNow() => this.HeroicFeatController.CanBeActivatedNow() && this.HeroicFeatController.CanBeEnabledNow()
            && !this.HeroicFeatController.IsActivated<Activation>(a => a.Source == this.HeroicFeatController);

        public override void Complete()
        {
            this.HeroicFeatController.DoEffect();
        }
    }
}
