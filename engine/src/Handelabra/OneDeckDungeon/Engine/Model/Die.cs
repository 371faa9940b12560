namespace Handelabra.OneDeckDungeon.Engine.Model
{
    [System.Serializable]
    public class Die : BaseModel
    {
        public Die(DieType dieType)
        {
            this.DieType = dieType;
        }

        public DieType DieType { get; private set; }

        /// <summary>
        /// The rolled or set value, null until the die is rolled.
        /// </summary>
        public int? CurrentValue { get; set; }
        public bool HasCurrentValue => this.CurrentValue.HasValue;

        public Location OwnerLocation { get; set; }

        /// <summary>
        /// The hero whose pool the die last went to.
        /// </summary>
        public HeroCard? OwnerHeroCard { get; set; }

        public bool IsDieType(DieType dieType) => this.DieType == dieType;
        public bool IsStrength() => IsDieType(DieType.Strength);
        public bool IsAgility() => IsDieType(DieType.Agility);
        public bool IsMagic() => IsDieType(DieType.Magic);
        public bool IsHeroic() => IsDieType(DieType.Heroic);

        public override string ToString() => $"{this.DieType} {this.CurrentValue}";
    }
}
