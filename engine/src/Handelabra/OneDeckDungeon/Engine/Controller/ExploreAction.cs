using System.Collections.Generic;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// Adds doors, closed, from the top of the dungeon deck until the door area is full or the
    /// deck is empty.
    /// </summary>
    public class ExploreAction : GameAction
    {
        public ExploreAction(GameController gameController, Game game, BaseController source) : base(gameController, game, source)
        {
        }

        public IEnumerable<EncounterCardController>? DoorsExplored { get; private set; }

        public override void DoAction()
        {
            var doors = new List<EncounterCardController>();
            while (this.DoorArea.NumberOfCards < GetMaximumNumberOfDoors() && this.Deck.NumberOfCards > 0)
            {
                EncounterCardController door = this.Deck.TopCard.ToEncounter();
                MoveCard(door, this.DoorArea);
                ((EncounterCard)door.Card).IsDoorOpen = false;
                doors.Add(door);
            }
            this.DoorsExplored = doors;
        }
    }
}
