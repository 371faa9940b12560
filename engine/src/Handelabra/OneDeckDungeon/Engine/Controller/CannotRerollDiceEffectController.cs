/*
 * Forbids rerolling dice while this effect is registered: it joins the reroll ask list and answers
 * every reroll ask with false, whatever the game state.
 */
using Handelabra.OneDeckDungeon.Engine.Controller;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class CannotRerollDiceEffectController : EffectController
    {
        public CannotRerollDiceEffectController(GameController gameController, Effect effect) : base(gameController, effect)
        {
            AddToAskList(AskType.DiceCanBeRerolled);
        }

        public override bool? AskIfDiceCanBeRerolled()
        {
            return false;
        }
    }
}
