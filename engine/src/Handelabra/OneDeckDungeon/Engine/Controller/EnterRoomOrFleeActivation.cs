/*
 * Asks the heroes to enter a room or flee it. GiveInfo stores the answer in Enter, which stays
 * false, meaning flee, until it is set. The constructor wraps the response so it receives this
 * typed activation.
 */
using System;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class EnterRoomOrFleeActivation : Activation
    {
        public EnterRoomOrFleeActivation(
            GameController gameController,
            BaseController source,
            EncounterCardController room,
            Action<EnterRoomOrFleeActivation> response)
            : base(gameController, source, gameController.HeroCardControllers, a => response((EnterRoomOrFleeActivation)a))
        {
            this.RoomToEnter = room;
        }

        public EncounterCardController RoomToEnter { get; private set; }
        public bool Enter { get; private set; }

        /// <summary>
        /// True to enter the room, false to flee.
        /// </summary>
        public void GiveInfo(bool enter)
        {
            this.Enter = enter;
        }
    }
}
