using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// A box of a challenge, holding the dice placed in it. Effects in play may change its
    /// value, whether it counts as armor, and how many dice it takes.
    /// </summary>
    public class ChallengeBoxController : LocationController
    {
        public ChallengeBoxController(GameController gameController, ChallengeBox challengeBox) : base(gameController, challengeBox)
        {
        }

        private ChallengeBox ChallengeBox => (ChallengeBox)this.Location;

        /// <summary>
        /// An adjusted value holds while an effect still adjusts this box.
        /// </summary>
        public int? BoxValue => this.ChallengeBox.AdjustedBoxValue != null && this.GameController.AskForChallengeBoxValueAdjustments(this) != null
            ? this.ChallengeBox.AdjustedBoxValue
            : this.ChallengeBox.BoxValue;
        public DieType? DieType => this.ChallengeBox.DieType;
        public bool IsArmor => this.GameController.AskIfChallengeBoxIsArmor(this) ?? this.ChallengeBox.IsArmor;
        public bool IsMultiBox => this.ChallengeBox.IsMultiBox;
        public bool HasDynamicBoxValue => this.ChallengeBox.HasDynamicBoxValue;

        /// <summary>
        /// A single box takes one die and a multi-box any number, unless an effect says
        /// otherwise.
        /// </summary>
        public int DiceCapacity => this.GameController.AskForChallengeBoxDiceCapacity(this) ?? (this.IsMultiBox ? int.MaxValue : 1);
        public bool HasSpaceForMoreDice => this.NumberOfDice < this.DiceCapacity && !this.IsFullyCovered;
        public int TotalDiceValue => this.Dice.Sum(d => d.CurrentValue ?? 0);
        public bool IsFullyCovered => this.NumberOfDice > 0 && this.TotalDiceValue >= (this.BoxValue ?? 0);

        public int Wounds => this.ChallengeBox.Wounds;
        public int Time => this.ChallengeBox.Time;
        public int Poison => this.ChallengeBox.Poison;
        public int Skulls => this.ChallengeBox.Skulls;

        public override string ToString() => $"[{this.DieType} {this.BoxValue}]";
    }
}
