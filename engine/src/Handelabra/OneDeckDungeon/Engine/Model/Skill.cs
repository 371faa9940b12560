using System.Collections.Generic;

namespace Handelabra.OneDeckDungeon.Engine.Model
{
    /// <summary>
    /// A skill of a hero or of an encounter card, paid with a die of its cost type unless free.
    /// </summary>
    [System.Serializable]
    public class Skill : BaseModel
    {
        public string Identifier { get; set; }
        public string Title { get; set; }
        public DieType? CostDieType { get; set; }
        public bool IsUsableInBossFightOnly { get; set; }
        /// <summary>
        /// The fights the skill is used in.
        /// </summary>
        public List<EncounterType> EncounterTypes { get; set; } = new List<EncounterType> { EncounterType.Foe, EncounterType.Peril, EncounterType.Boss };
        public Effect Effect { get; set; }
        public HeroCard? OwnerHeroCard { get; set; }

        /// <summary>
        /// A passive skill works on its own and is never offered for use.
        /// </summary>
        public bool IsPassive { get; set; }
    }

    [System.Serializable]
    public class Potion : BaseModel
    {
        public string Identifier { get; set; }
        public string Title { get; set; }
        public Effect Effect { get; set; }
    }

    [System.Serializable]
    public class DungeonFloor : BaseModel
    {
        public int FloorNumber { get; set; }
        public Effect Effect { get; set; }
    }
}
