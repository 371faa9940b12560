/*
 * Holds a level card's data: separate item and skill limits for one and two players, rewards for
 * reaching it and experience thresholds that may be null. Game gives each level its own experience
 * location.
 */
namespace Handelabra.OneDeckDungeon.Engine.Model
{
    [System.Serializable]
    public class Level : Card
    {
        public override CardType CardType => CardType.Level;
        public int LevelNumber { get; set; }
        public int MaximumNumberOfItemsOnePlayer { get; set; }
        public int MaximumNumberOfSkillsOnePlayer { get; set; }
        public int MaximumNumberOfItemsTwoPlayers { get; set; }
        public int MaximumNumberOfSkillsTwoPlayers { get; set; }
        public int NumberOfPotionsGained { get; set; }
        public int NumberOfBonusHeroicDice { get; set; }
        public int? ExperienceToLevelUp { get; set; }
        public int? ExperienceToGainPotionToken { get; set; }
        public Location ExperienceLocation { get; set; }
    }
}
