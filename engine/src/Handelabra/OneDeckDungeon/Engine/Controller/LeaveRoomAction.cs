/*
 * Clears what an encounter left behind when its room is left. Adjusted box values are reset, any
 * chosen peril option is forgotten, and the game's current challenge and encounter card are both
 * set to null.
 */
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// The encounter is over: its boxes lose what effects gave them and it stops being current.
    /// </summary>
    public class LeaveRoomAction : GameAction
    {
        public LeaveRoomAction(GameController gameController, Game game, BaseController source, EncounterCardController room) : base(gameController, game, source)
        {
            this.RoomBeingLeft = room;
        }

        public EncounterCardController RoomBeingLeft { get; private set; }

        public override void DoAction()
        {
            var challenge = ((EncounterCard)this.RoomBeingLeft.Card).Challenge;
            // The boxes of the peril options are reset along with the challenge's own boxes, so
            // adjustments made during a peril do not carry over.
            challenge.ChallengeBoxes.Concat(challenge.PerilOptions.Select(o => o.ChallengeBox)).ToList().ForEach(b => b.AdjustedBoxValue = null);
            if (this.RoomBeingLeft.PerilController != null)
            {
                this.RoomBeingLeft.PerilController.CurrentPerilOptionController = null;
            }
            this.Game.SetCurrentChallenge(null);
            this.Game.CurrentEncounterCard = null;
        }
    }
}
