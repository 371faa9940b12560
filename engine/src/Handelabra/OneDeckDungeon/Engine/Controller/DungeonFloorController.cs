/*
 * Wraps one floor of a dungeon card, keeping a link back to the card's controller and a controller
 * for the floor's effect.
 */
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// A floor of the dungeon card; its effect is in play from that floor on.
    /// </summary>
    public class DungeonFloorController : BaseController
    {
        public DungeonFloorController(GameController gameController, DungeonFloor dungeonFloor, DungeonCardController ownerDungeonCardController) : base(gameController)
        {
            this.DungeonFloor = dungeonFloor;
            this.OwnerDungeonCardController = ownerDungeonCardController;
            // This floor owns the effect, so the effect counts as in play once the current floor
            // number reaches this floor's number. It is null if the floor has no effect.
            this.EffectController = EffectController.Create(gameController, dungeonFloor.Effect, this);
        }

        private DungeonFloor DungeonFloor { get; set; }
        public override BaseModel BaseModel => this.DungeonFloor;
        public int FloorNumber => this.DungeonFloor.FloorNumber;
        public DungeonCardController OwnerDungeonCardController { get; private set; }
        public EffectController EffectController { get; private set; }
    }
}
