/*
 * A passive heroic feat that supplies potion tokens but keeps its own potions from healing. It
 * cannot be activated directly. It watches actions from construction onward.
 */
using Handelabra.OneDeckDungeon.Engine.Model;
using System.Linq;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class MixHeroicFeatController : HeroicFeatController
    {
        public MixHeroicFeatController(GameController gameController, HeroicFeat heroicFeat) : base(gameController, heroicFeat)
        {
            StartWatchingActions();
        }

        public override bool CanBeActivatedNow()
        {
            return false;
        }

        public override void BeforeAction(GameAction action)
        {
            if (IsHealDamageAction(action))
            {
                // Walks the action's chain of sources to find the potion use behind it. A heal
                // whose potion token came from this feat is cancelled.
                UsePotionAction upa = action.GetSourcesRecursive().Where((BaseController bc) => bc is UsePotionAction).Select((BaseController bc) => bc as UsePotionAction).FirstOrDefault();

                if (upa != null && upa.HeroicFeatProvidingPotionToken == this)
                {
                    CancelAction(action);
                }
            }
        }

        public override void AfterAction(GameAction action)
        {
            // Whenever potion tokens are spent anywhere other than on a heroic feat controller,
            // this feat gains one token.
            if (IsAdjustPotionTokensAction(action, (AdjustPotionTokensAction a) => !a.IsAdjustingOnHeroicFeatController && a.PotionTokensAdjustment < 0))
            {
                AdjustPotionTokens(1, this);
            }
        }

        public override void DoEffect()
        {

        }
    }
}
