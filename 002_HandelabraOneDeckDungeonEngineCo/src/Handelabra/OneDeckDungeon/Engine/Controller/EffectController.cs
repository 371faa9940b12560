using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// Base of the controllers that carry out an effect.
    /// </summary>
    public abstract class EffectController : BaseController
    {
        public EffectController(GameController gameController, Effect effect) : base(gameController)
        {
            this.Effect = effect;
        }

        public Effect Effect { get; private set; }
        public override BaseModel BaseModel => this.Effect;
        public string Identifier => this.Effect.Identifier;
        public string Title => this.Effect.Title;
    }
}
