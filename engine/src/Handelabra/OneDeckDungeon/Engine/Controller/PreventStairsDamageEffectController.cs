/*
 * Prevents one wound from stairs-token damage by using the owner skill, at most once per floor.
 * BeforeAction stores the damage action and uses the skill. DoEffect reduces wounds on that stored
 * action, so it depends on BeforeAction having stored one.
 */
using Handelabra.OneDeckDungeon.Engine.Controller;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class PreventStairsDamageEffectController : EffectController
    {
        public TakeDamageAction TakeDamageAction
        {
            get;
            private set;
        }

        public PreventStairsDamageEffectController(GameController gameController, Effect effect) : base(gameController, effect)
        {

        }

        public override void BeforeAction(GameAction action)
        {
            if (!HasSkillBeenUsedThisFloor(OwnerSkillController))
            {
                if (IsTakeDamageAction(action, (TakeDamageAction a) => a.TakeDamageReason == TakeDamageReason.StairsTokens))
                {
                    // Kept so that DoEffect knows which damage action to reduce.
                    TakeDamageAction = action as TakeDamageAction;
                    UseSkill(OwnerSkillController, null, null);
                }
            }
        }

        public override void DoEffect()
        {
            PreventWounds(TakeDamageAction, 1);
        }
    }
}
