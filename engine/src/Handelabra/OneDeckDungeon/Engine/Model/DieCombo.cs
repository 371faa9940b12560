namespace Handelabra.OneDeckDungeon.Engine.Model
{
    /// <summary>
    /// A die of a type (any type when null) and value; the value may come from the dice paid
    /// for an effect or from a hero's wounds.
    /// </summary>
    [System.Serializable]
    public class DieCombo
    {
        public DieCombo(DieType? dieType, int? dieValue, bool paymentValue = false, bool woundsValue = false)
        {
            this.DieType = dieType;
            this.DieValue = dieValue;
            this.PaymentValue = paymentValue;
            this.WoundsValue = woundsValue;
        }

        public DieType? DieType { get; private set; }
        public int? DieValue { get; private set; }
        public bool PaymentValue { get; private set; }
        public bool WoundsValue { get; private set; }

        public void SetDieValue(int value)
        {
            this.DieValue = value;
        }

        public string ToOutputString() => this.DieType == null ? "" : "{" + this.DieType + "}" + (this.DieValue == null ? "" : $"[b]{this.DieValue}[/b]");
    }
}
