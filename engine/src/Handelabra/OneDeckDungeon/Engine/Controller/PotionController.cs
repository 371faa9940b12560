/*
 * Pairs a potion model with an effect controller built from the potion's effect, with this
 * controller as its source. Identifier and Title read straight from the model.
 */
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class PotionController : BaseController
    {
        public PotionController(GameController gameController, Potion potion) : base(gameController)
        {
            this.Potion = potion;
            this.EffectController = EffectController.Create(gameController, potion.Effect, this);
        }

        public Potion Potion { get; private set; }
        public override BaseModel BaseModel => this.Potion;
        public string Identifier => this.Potion.Identifier;
        public string Title => this.Potion.Title;
        public EffectController EffectController { get; private set; }
    }
}
