/*
 * Holds the wounds, time, skulls and poison from the uncovered challenge boxes, plus one entry per
 * effect with that effect's change to each. Each combined total is the box total plus the sum of
 * the entries, worked out again on every read. For example, boxes totalling 3 wounds and one entry
 * of -1 wounds give 2.
 */
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// What ending the encounter now would cost: the uncovered boxes' consequences, and what
    /// each effect in play would change of them.
    /// </summary>
    public class ConsequencesPreview
    {
        public ConsequencesPreview(int wounds, int time, int skulls, int poison, IEnumerable<ConsequencesAdjustmentEntry> entries)
        {
            this.TotalWoundsFromChallengeBoxes = wounds;
            this.TotalTimeFromChallengeBoxes = time;
            this.TotalSkullsFromChallengeBoxes = skulls;
            this.TotalPoisonFromChallengeBoxes = poison;
            // The entries are copied into a list, so the totals don't rerun a lazy query and later
            // changes to the caller's sequence don't affect them.
            this.ConsequencesAdjustmentEntries = entries.ToList();
        }

        public int TotalWoundsFromChallengeBoxes { get; private set; }
        public int TotalTimeFromChallengeBoxes { get; private set; }
        public int TotalSkullsFromChallengeBoxes { get; private set; }
        public int TotalPoisonFromChallengeBoxes { get; private set; }
        public IEnumerable<ConsequencesAdjustmentEntry> ConsequencesAdjustmentEntries { get; private set; }
        /// <summary>
        /// Entries can be negative and the sum is not clamped, so a combined total can fall below
        /// the box total and even below zero.
        /// </summary>
        public int TotalWoundsFromBoxesAndEffects => this.TotalWoundsFromChallengeBoxes + this.ConsequencesAdjustmentEntries.Sum(e => e.Wounds);
        public int TotalTimeFromBoxesAndEffects => this.TotalTimeFromChallengeBoxes + this.ConsequencesAdjustmentEntries.Sum(e => e.Time);
        public int TotalSkullsFromBoxesAndEffects => this.TotalSkullsFromChallengeBoxes + this.ConsequencesAdjustmentEntries.Sum(e => e.Skulls);
        public int TotalPoisonFromBoxesAndEffects => this.TotalPoisonFromChallengeBoxes + this.ConsequencesAdjustmentEntries.Sum(e => e.Poison);
    }

    public class ConsequencesAdjustmentEntry
    {
        /// <summary>
        /// Each entry keeps the effect controller it came from, so the change can be shown next to
        /// its source.
        /// </summary>
        public ConsequencesAdjustmentEntry(EffectController sourceEffectController, int wounds, int time, int skulls, int poison)
        {
            this.SourceEffectController = sourceEffectController;
            this.Wounds = wounds;
            this.Time = time;
            this.Skulls = skulls;
            this.Poison = poison;
        }

        public EffectController SourceEffectController { get; private set; }

        /// <summary>
        /// Negative for wounds prevented.
        /// </summary>
        public int Wounds { get; private set; }
        public int Time { get; private set; }
        public int Skulls { get; private set; }
        public int Poison { get; private set; }
    }
}
