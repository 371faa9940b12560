namespace Handelabra.OneDeckDungeon.Engine.Model
{
    /// <summary>
    /// The text and rule of an effect on a card, a dungeon floor, the boss, a potion or a hero.
    /// </summary>
    [System.Serializable]
    public class Effect : BaseModel
    {
        public string Identifier { get; set; }
        public string Title { get; set; }
    }
}
