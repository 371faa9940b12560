/*
 * The prevented amount is fixed at construction as the smaller of the request and the damage
 * pending then. Pending damage therefore never goes below zero, unless it shrinks before DoAction
 * runs.
 */
using System;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// Lowers the damage of a TakeDamageAction before it is performed, and journals what
    /// prevented it.
    /// </summary>
    public class PreventWoundsAction : GameAction
    {
        public PreventWoundsAction(GameController gameController, Game game, BaseController source, TakeDamageAction takeDamageAction, int amount) : base(gameController, game, source)
        {
            this.TakeDamageAction = takeDamageAction;
            // Example: preventing 5 when 3 damage is pending records 3, and the journal entry
            // shows 3.
            this.NumberOfWoundsPrevented = Math.Min(amount, takeDamageAction.AmountOfDamage);
        }

        public TakeDamageAction TakeDamageAction { get; private set; }
        public int NumberOfWoundsPrevented { get; private set; }

        public override void DoAction()
        {
            this.TakeDamageAction.AmountOfDamage -= this.NumberOfWoundsPrevented;
            this.Journal.Entries.Add(new PreventWoundsJournalEntry(this.Game, this.NumberOfWoundsPrevented, this.Source.BaseModel));
        }
    }
}
