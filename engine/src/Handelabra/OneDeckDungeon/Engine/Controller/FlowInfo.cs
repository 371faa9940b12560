using System.Collections.Generic;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// A step of the game held up for an effect to carry out: the dice to roll and who rolls
    /// them.
    /// </summary>
    public class FlowInfo
    {
        public FlowInfo(BaseModel? source, IEnumerable<Die> dice)
        {
            this.Source = source;
            this.Dice = dice;
        }

        public BaseModel? Source { get; private set; }
        public IEnumerable<Die> Dice { get; private set; }
        public bool IsRollDice => this.Dice != null;

        /// <summary>
        /// Set once the flow's dice are rolled, so that they are not rolled again for it.
        /// </summary>
        public bool HasRolled { get; set; }
    }
}
