/*
 * Stores a heroic die whenever a finished action is one that gains experience points; every other
 * action passes through, and the base AfterAction is not called here.
 */
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class KnowledgeHeroicFeatController : HeoricFeatStorageController
    {
        public KnowledgeHeroicFeatController(GameController gameController, HeroicFeat feat) : base(gameController, feat)
        {

        }

        public override void AfterAction(GameAction action)
        {
            if ( IsGainExperiencePointsAction ( action ) )
            {
                StoreHeroicDie ();
            }
        }
    }
}
