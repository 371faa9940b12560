using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// The party leaves an opened room without entering; its door stays open.
    /// </summary>
    public class FleeAction : GameAction
    {
        public FleeAction(GameController gameController, Game game, BaseController source, EncounterCardController room) : base(gameController, game, source)
        {
            this.RoomBeingFled = room;
        }

        public EncounterCardController RoomBeingFled { get; private set; }

        public override void DoAction()
        {
            this.Game.CurrentEncounterCard = null;
        }
    }
}
