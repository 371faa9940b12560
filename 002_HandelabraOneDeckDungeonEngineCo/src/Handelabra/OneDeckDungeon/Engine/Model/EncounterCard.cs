namespace Handelabra.OneDeckDungeon.Engine.Model
{
    [System.Serializable]
    public class EncounterCard : Card
    {
        public override CardType CardType => CardType.EncounterCard;
        public EncounterType EncounterType { get; set; }
        public int ExperiencePoints { get; set; }
        public bool IsDoorOpen { get; set; }
        public Challenge Challenge { get; set; }
    }
}
