/*
 * Wraps a dungeon card. At construction it registers with the game a controller for the card's
 * boss and one for each floor, and each floor controller points back to this card. The floor list
 * is built eagerly with ToList, so those controllers are made and registered only once.
 */
using System.Collections.Generic;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class DungeonCardController : CardController
    {
        public DungeonCardController(GameController gameController, DungeonCard dungeonCard) : base(gameController, dungeonCard)
        {
            this.BossController = this.GameController.Add(new BossController(gameController, dungeonCard.Boss));
            this.DungeonFloorControllers = dungeonCard.Floors.Select(f => this.GameController.Add(new DungeonFloorController(gameController, f, this))).ToList();
        }

        private DungeonCard DungeonCard => (DungeonCard)this.Card;

        public int CurrentFloorNumber => this.DungeonCard.CurrentFloorNumber;
        public int DungeonDifficulty => this.DungeonCard.DungeonDifficulty;
        public BossController BossController { get; private set; }
        public IEnumerable<DungeonFloorController> DungeonFloorControllers { get; private set; }
    }
}
