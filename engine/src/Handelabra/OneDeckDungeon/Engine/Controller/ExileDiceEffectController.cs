using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// A boss effect whose dice leave the game; the view shows them leaving from its boss.
    /// </summary>
    public class ExileDiceEffectController : EffectController
    {
        public ExileDiceEffectController(GameController gameController, Effect effect) : base(gameController, effect)
        {
        }
    }
}
