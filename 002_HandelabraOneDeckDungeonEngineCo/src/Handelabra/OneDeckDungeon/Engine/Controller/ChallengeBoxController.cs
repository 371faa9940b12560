using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// A box of a challenge, holding the dice placed in it.
    /// </summary>
    public class ChallengeBoxController : LocationController
    {
        public ChallengeBoxController(GameController gameController, ChallengeBox challengeBox) : base(gameController, challengeBox)
        {
        }

        private ChallengeBox ChallengeBox => (ChallengeBox)this.Location;

        public int? BoxValue => this.ChallengeBox.BoxValue;
        public DieType? DieType => this.ChallengeBox.DieType;
        public bool IsArmor => this.ChallengeBox.IsArmor;
        public bool IsMultiBox => this.ChallengeBox.IsMultiBox;

        public override string ToString() => $"[{this.DieType} {this.BoxValue}]";
    }
}
