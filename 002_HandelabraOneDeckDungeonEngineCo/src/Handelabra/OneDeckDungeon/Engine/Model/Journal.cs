using System.Collections.Generic;

namespace Handelabra.OneDeckDungeon.Engine.Model
{
    /// <summary>
    /// What has happened in the game, in order.
    /// </summary>
    [System.Serializable]
    public class Journal
    {
        public List<JournalEntry> Entries { get; } = new List<JournalEntry>();

        public void RecordSpendTimeJournalEntry(Game game, int amountOfTime, SpendTimeReason reason)
        {
            this.Entries.Add(new SpendTimeJournalEntry(game, amountOfTime, reason));
        }
    }

    [System.Serializable]
    public abstract class JournalEntry : BaseModel
    {
        protected JournalEntry(Game game)
        {
            this.TurnNumber = game.TurnNumber;
        }

        /// <summary>
        /// The turn, or the boss round, the entry was made in.
        /// </summary>
        public int TurnNumber { get; private set; }
    }
}
