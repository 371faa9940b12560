/*
 * Stores a heroic die through the inherited storage logic whenever a finished action opened a door
 * worth exactly 4 experience points.
 */
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class ValiantHeroicFeatController : HeoricFeatStorageController
    {
        public ValiantHeroicFeatController(GameController gameController, HeroicFeat heroicFeat) : base(gameController, heroicFeat)
        {
        }

        public override void AfterAction(GameAction action)
        {
            // Doors worth any other amount, such as 3 or 5, store nothing.
            if (IsOpenDoorAction(action, a => a.DoorBeingOpened.ExperiencePoints == 4))
            {
                StoreHeroicDie();
            }
        }
    }
}
