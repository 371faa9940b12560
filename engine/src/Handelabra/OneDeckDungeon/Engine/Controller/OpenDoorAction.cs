/*
 * Marks a door encounter card as open by setting the flag on its card model; nothing else changes,
 * and the flag is set even if it was already true.
 */
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class OpenDoorAction : GameAction
    {
        public OpenDoorAction(GameController gameController, Game game, BaseController source, EncounterCardController door) : base(gameController, game, source)
        {
            this.DoorBeingOpened = door;
        }

        public EncounterCardController DoorBeingOpened { get; private set; }

        public override void DoAction()
        {
            ((EncounterCard)this.DoorBeingOpened.Card).IsDoorOpen = true;
        }
    }
}
