/*
 * Removes the rule that heroes must split damage equally. It registers for that ask at
 * construction and always answers false. DoEffect is empty because the ask answer carries the
 * behavior.
 */
using Handelabra.OneDeckDungeon.Engine.Controller;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class IgnoreDamageSplittingEffectController : EffectController
    {
        public IgnoreDamageSplittingEffectController(GameController gameController, Effect effect) : base(gameController, effect)
        {
            AddToAskList(AskType.HeroesMustSplitDamageEqually);
        }

        public override bool? AskIfHeroesMustSplitDamageEqually()
        {
            return false;
        }

        public override void DoEffect()
        {
            
        }
    }
}
