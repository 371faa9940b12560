/*
 * Describes an amount as a number type with a minimum and a maximum, either of which may be null.
 * GiveDynamicValue pins both bounds to the value it receives, so a value of 3 gives a range of 3
 * to 3.
 */
namespace Handelabra.OneDeckDungeon.Engine.Model
{
    /// <summary>
    /// How many of something: all, exactly a number, or a number given later (Dynamic).
    /// </summary>
    [System.Serializable]
    public class Quantity
    {
        public Quantity(NumberType numberType, int? minimumNumber, int? maximumNumber, int? dynamicValue = null)
        {
            this.NumberType = numberType;
            this.MinimumNumber = minimumNumber;
            this.MaximumNumber = maximumNumber;
            this.DynamicValue = dynamicValue;
        }

        public NumberType NumberType { get; private set; }
        public int? MinimumNumber { get; private set; }
        public int? MaximumNumber { get; private set; }
        public int? DynamicValue { get; private set; }
        public bool IsAll => this.NumberType == NumberType.All;
        public bool IsExactly => this.NumberType == NumberType.Exactly;

        public void GiveDynamicValue(int value)
        {
            this.DynamicValue = value;
            this.MinimumNumber = value;
            this.MaximumNumber = value;
        }

        /// <summary>
        /// Null bounds print as empty text, so All with no bounds gives "All -".
        /// </summary>
        public override string ToString() => $"{this.NumberType} {this.MinimumNumber}-{this.MaximumNumber}";
    }
}
