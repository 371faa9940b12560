/*
 * A serializable journal entry recording an amount of time spent and its reason; private setters
 * leave both values fixed once the constructor assigns them.
 */
namespace Handelabra.OneDeckDungeon.Engine.Model
{
    [System.Serializable]
    public class SpendTimeJournalEntry : JournalEntry
    {
        public int AmountOfTimeSpent { get; private set; }
        public SpendTimeReason SpendTimeReason { get; private set; }

        public SpendTimeJournalEntry(Game game, int amountOfTimeSpent, SpendTimeReason reason) : base(game)
        {
            this.AmountOfTimeSpent = amountOfTimeSpent;
            this.SpendTimeReason = reason;
        }
    }
}
