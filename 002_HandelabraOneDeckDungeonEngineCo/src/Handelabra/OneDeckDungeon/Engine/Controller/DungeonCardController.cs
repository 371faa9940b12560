using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class DungeonCardController : CardController
    {
        public DungeonCardController(GameController gameController, DungeonCard dungeonCard) : base(gameController, dungeonCard)
        {
            this.BossController = this.GameController.Add(new BossController(gameController, dungeonCard.Boss));
        }

        private DungeonCard DungeonCard => (DungeonCard)this.Card;

        public int CurrentFloorNumber => this.DungeonCard.CurrentFloorNumber;
        public int DungeonDifficulty => this.DungeonCard.DungeonDifficulty;
        public BossController BossController { get; private set; }
    }
}
