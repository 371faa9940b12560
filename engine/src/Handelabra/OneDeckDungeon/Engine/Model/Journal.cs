/*
 * Keeps the game's history as a list of entries in the order they were added. Each entry copies
 * the game's turn and floor numbers when it is constructed, so it records the moment it was made.
 * Subclasses add the skill, die or potion involved, and the finder methods filter entries by
 * subclass.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.OneDeckDungeon.Engine.Model
{
    /// <summary>
    /// What has happened in the game, in order.
    /// </summary>
    [Serializable]
    public class Journal
    {
        public List<JournalEntry> Entries { get; } = new List<JournalEntry>();

        public void RecordSpendTimeJournalEntry(Game game, int amountOfTime, SpendTimeReason reason)
        {
            this.Entries.Add(new SpendTimeJournalEntry(game, amountOfTime, reason));
        }

        public IEnumerable<JournalEntry> FindUsePotionEntries() => this.Entries.OfType<UsePotionJournalEntry>();

        /// <summary>
        /// Filters lazily: criteria runs each time the result is enumerated, over the entries
        /// present at that time.
        /// </summary>
        public IEnumerable<UseSkillJournalEntry> FindUseSkillEntries(Func<UseSkillJournalEntry, bool> criteria) => this.Entries.OfType<UseSkillJournalEntry>().Where(criteria);
    }

    [Serializable]
    public abstract class JournalEntry : BaseModel
    {
        protected JournalEntry(Game game)
        {
            this.TurnNumber = game.TurnNumber;
            this.FloorNumber = game.DungeonCard.CurrentFloorNumber;
        }

        /// <summary>
        /// The turn, or the boss round, the entry was made in.
        /// </summary>
        public int TurnNumber { get; private set; }
        public int FloorNumber { get; private set; }
    }

    [Serializable]
    public class UseSkillJournalEntry : JournalEntry
    {
        public UseSkillJournalEntry(Game game, Skill skillUsed) : base(game)
        {
            this.SkillUsed = skillUsed;
        }

        public Skill SkillUsed { get; private set; }
    }

    [Serializable]
    public class InitialDieRollJournalEntry : JournalEntry
    {
        public InitialDieRollJournalEntry(Game game, Die dieRolled) : base(game)
        {
            this.DieRolled = dieRolled;
            // A die with no value is recorded as 0.
            this.DieValueAfterRoll = dieRolled.CurrentValue ?? 0;
            // Keeps the challenge that was current at the roll, even after SetCurrentChallenge
            // later swaps in another one.
            this.Challenge = game.CurrentChallenge;
        }

        public Die DieRolled { get; private set; }
        public int DieValueAfterRoll { get; private set; }
        public Challenge Challenge { get; private set; }
    }

    [Serializable]
    public class UsePotionJournalEntry : JournalEntry
    {
        public UsePotionJournalEntry(Game game, Potion potionUsed) : base(game)
        {
            this.PotionUsed = potionUsed;
        }

        public Potion PotionUsed { get; private set; }
    }
}
