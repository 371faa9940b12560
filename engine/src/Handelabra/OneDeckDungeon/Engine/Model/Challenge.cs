using System.Collections.Generic;

namespace Handelabra.OneDeckDungeon.Engine.Model
{
    /// <summary>
    /// What an encounter or the boss asks of the heroes: challenge boxes, or for a peril the
    /// options that each hold one box.
    /// </summary>
    [System.Serializable]
    public class Challenge : BaseModel
    {
        public string Identifier { get; set; }
        public string Title { get; set; }
        public bool IsBoss { get; set; }
        public List<ChallengeBox> ChallengeBoxes { get; set; } = new List<ChallengeBox>();
        public List<PerilOption> PerilOptions { get; set; } = new List<PerilOption>();
        public Effect? Effect { get; set; }
    }

    [System.Serializable]
    public class ChallengeBox : Location
    {
        public ChallengeBox()
        {
            this.LocationType = LocationType.ChallengeBox;
        }

        public DieType? DieType { get; set; }
        public int? BoxValue { get; set; }

        /// <summary>
        /// The value an effect gave the box, which holds while the effect says so.
        /// </summary>
        public int? AdjustedBoxValue { get; set; }
        public bool IsArmor { get; set; }
        public bool IsMultiBox { get; set; }
        public bool HasDynamicBoxValue { get; set; }
        public int Wounds { get; set; }
        public int Time { get; set; }
        public int Poison { get; set; }
        public int Skulls { get; set; }
    }

    [System.Serializable]
    public class PerilOption : BaseModel
    {
        public string Title { get; set; }
        public int? CostTime { get; set; }
        public LootType? LootType { get; set; }
        public ChallengeBox ChallengeBox { get; set; }
    }
}
