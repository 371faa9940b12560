/*
 * Wraps raising the dungeon floor as a game action: the dungeon card model performs the increase,
 * and the friendly text reports whatever floor number is current when that text is built.
 */
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class IncreaseDungeonFloorAction : GameAction
    {
        public IncreaseDungeonFloorAction(GameController gameController, Model.Game game, BaseController source)
            : base(gameController, game, source)
        {
        }

        public override void DoAction()
        {
            Game.DungeonCard.IncreaseDungeonFloor();
        }

        public override string ToFriendlyString()
        {
            return "The dungeon floor increased to " + this.CurrentDungeonFloorNumber + ".";
        }
    }
}
