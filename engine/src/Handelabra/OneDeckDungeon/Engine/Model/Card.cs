/*
 * Defines the kinds of card and the model every card extends, with each subclass reporting one
 * fixed kind.
 */
namespace Handelabra.OneDeckDungeon.Engine.Model
{
    public enum CardType { EncounterCard, Dungeon, Hero, Level, Stairs, BasicSkill }

    [System.Serializable]
    public abstract class Card : BaseModel
    {
        public string Identifier { get; set; }
        public string Title { get; set; }

        /// <summary>
        /// Tells copies of the same card apart.
        /// </summary>
        public string InstanceIdentifier { get; set; }
        public abstract CardType CardType { get; }
        public string ExpansionIdentifier { get; set; }

        public Location OwnerLocation { get; set; }

        /// <summary>
        /// Prints the identifier, which copies of the same card share.
        /// </summary>
        public override string ToString() => this.Identifier;
    }
}
