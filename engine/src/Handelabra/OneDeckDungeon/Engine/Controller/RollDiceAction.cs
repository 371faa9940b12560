/*
 * Gives each die being rolled a new value from 1 to 6 using the game controller's random
 * generator. When the game holds fixed values for that die type, the value comes from that queue
 * instead.
 */
using System.Collections.Generic;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class RollDiceAction : GameAction
    {
        public RollDiceAction(GameController gameController, Game game, BaseController source, IEnumerable<Die> dice) : base(gameController, game, source)
        {
            this.DiceBeingRolled = dice.ToList();
        }

        public IEnumerable<Die> DiceBeingRolled { get; private set; }

        public override void DoAction()
        {
            foreach (Die die in this.DiceBeingRolled)
            {
                if (this.Game.FixedDiceValues.TryGetValue(die.DieType, out var fixedValues) && fixedValues.Count > 0)
                {
                    // Fixed values cycle, since each one is dequeued and then enqueued again; a
                    // queue of 2 then 5 gives 2, 5, 2 and so on across rolls.
                    die.CurrentValue = fixedValues.Dequeue();
                    fixedValues.Enqueue(die.CurrentValue.Value);
                }
                else
                {
                    die.CurrentValue = this.GameController.Random.Next(1, 7);
                }
            }
        }
    }
}
