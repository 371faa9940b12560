/*
 * Holds the stairs card's token count and rules text as read from content.
 */
namespace Handelabra.OneDeckDungeon.Engine.Model
{
    [System.Serializable]
    public class StairsCard : Card
    {
        public override CardType CardType => CardType.Stairs;
        public int TokenCount { get; set; }
        public string Body { get; set; }
    }
}
