/*
 * A serializable journal entry recording how many wounds were prevented and the model credited as
 * their source, both fixed once the constructor assigns them.
 */
namespace Handelabra.OneDeckDungeon.Engine.Model
{
    [System.Serializable]
    public class PreventWoundsJournalEntry : JournalEntry
    {
        public int NumberOfWoundsPrevented { get; private set; }

        public BaseModel Source { get; private set; }

        public PreventWoundsJournalEntry(Game game, int numberOfWoundsPrevented, BaseModel source) : base(game)
        {
            this.NumberOfWoundsPrevented = numberOfWoundsPrevented;
            this.Source = source;
        }
    }
}
