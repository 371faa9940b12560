/*
 * Enters a room. Its card becomes the current encounter and its challenge the current challenge,
 * and the card is added to RoomsEntered, which GameController's whole-game room queries read.
 */
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class EnterRoomAction : GameAction
    {
        public EnterRoomAction(GameController gameController, Game game, BaseController source, EncounterCardController room) : base(gameController, game, source)
        {
            this.RoomBeingEntered = room;
        }

        public EncounterCardController RoomBeingEntered { get; private set; }

        public override void DoAction()
        {
            var card = (EncounterCard)this.RoomBeingEntered.Card;
            this.Game.CurrentEncounterCard = card;
            this.Game.SetCurrentChallenge(card.Challenge);
            this.Game.RoomsEntered.Add(card);
        }
    }
}
