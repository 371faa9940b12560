/*
 * Makes every challenge box count as non-armor from the moment the effect runs until the game
 * leaves the use-skills-and-place-dice state. DoEffect sets a stored flag and starts watching
 * actions. While the flag is set, the armor ask returns false for every box; otherwise the base
 * answer applies.
 */
using Handelabra.OneDeckDungeon.Engine.Controller;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class IgnoreArmorEffectController : EffectController
    {
        public bool IsInEffect
        {
            get
            {
                return GetPropertyBool("IsInEffect").Value;
            }
            set
            {
                SetPropertyBool("IsInEffect", value);
            }
        }

        public IgnoreArmorEffectController(GameController gameController, Effect effect) : base(gameController, effect)
        {
            AddToAskList(AskType.ChallengeBoxIsArmor);
        }

        public override void DoEffect()
        {
            IsInEffect = true;

            StartWatchingActions();
        }

        public override bool? AskIfChallengeBoxIsArmor(ChallengeBoxController box)
        {
            if (IsInEffect)
            {
                return false;
            }

            return base.AskIfChallengeBoxIsArmor(box);
        }

        public override void AfterAction(GameAction action)
        {
            // Leaving that state clears the flag and stops watching actions, so the effect has to
            // run again to take hold a second time.
            if (IsChangeStateAction(action, (ChangeStateAction a) => a.FromStateController.StateType == StateType.UseSkillsPlaceDice))
            {
                IsInEffect = false;
                StopWatchingActions();
            }
        }
    }
}
