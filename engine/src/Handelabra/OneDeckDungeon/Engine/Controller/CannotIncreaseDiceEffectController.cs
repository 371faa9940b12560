/*
 * Forbids raising die values while this effect is registered: it joins the die-increase ask list
 * and answers every such ask with false, with no further condition.
 */
using Handelabra.OneDeckDungeon.Engine.Controller;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class CannotIncreaseDiceEffectController : EffectController
    {
        public CannotIncreaseDiceEffectController(GameController gameController, Effect effect) : base(gameController, effect)
        {
            AddToAskList(AskType.DieValuesCanBeIncreased);
        }

        public override bool? AskIfDieValuesCanBeIncreased()
        {
            return false;
        }
    }
}
