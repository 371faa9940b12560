using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// The heroic feat on a hero's card.
    /// </summary>
    public abstract class HeroicFeatController : EffectController
    {
        public HeroicFeatController(GameController gameController, HeroicFeat heroicFeat) : base(gameController, heroicFeat)
        {
            this.HeroicFeat = heroicFeat;
        }

        public HeroicFeat HeroicFeat { get; private set; }
        public virtual bool IsUsableInBossFight => false;

        /// <summary>
        /// A feat that holds potion tokens (Mix) tells how many.
        /// </summary>
        public override string ToOutputString() => base.ToOutputString()
            + (this.HeroicFeat.PotionTokens > 0 ? $" Potion tokens held: {this.HeroicFeat.PotionTokens}." : "");
    }
}
