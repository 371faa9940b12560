/*
 * Keeps the poison token when an attempt to resist poison fails, by answering false to the
 * token-removal ask. Successful attempts fall through to the base answer. DoEffect is empty
 * because the behavior lives in the ask answer.
 */
using Handelabra.OneDeckDungeon.Engine.Controller;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class DoNotRemovePoisonTokenEffectController : EffectController
    {
        public DoNotRemovePoisonTokenEffectController(GameController gameController, Effect effect) : base(gameController, effect)
        {
            AddToAskList(AskType.PoisonTokenIsRemovedWhenResistingPoison);
        }

        public override bool? AskIfPoisonTokenIsRemovedWhenResistingPoison(bool wasSuccessful)
        {
            if (!wasSuccessful)
            {
                return false;
            }

            return base.AskIfPoisonTokenIsRemovedWhenResistingPoison(wasSuccessful);
        }

        public override void DoEffect()
        {
            
        }
    }
}
