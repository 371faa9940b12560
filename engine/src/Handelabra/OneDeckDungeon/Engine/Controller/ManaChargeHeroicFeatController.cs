/*
 * Stores a heroic die through the inherited storage logic whenever the party explores or flees.
 */
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class ManaChargeHeroicFeatController : HeoricFeatStorageController
    {
        public ManaChargeHeroicFeatController(GameController gameController, HeroicFeat heroicFeat) : base(gameController, heroicFeat)
        {
        }

        public override void AfterAction(GameAction action)
        {
            // Other actions leave the stored dice unchanged.
            if (IsExploreAction(action) || IsFleeAction(action))
            {
                this.StoreHeroicDie();
            }
        }
    }
}
