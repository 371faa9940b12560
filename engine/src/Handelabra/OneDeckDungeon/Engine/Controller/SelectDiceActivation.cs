/*
 * Offers dice to the deciding heroes with a count range, and holds the dice they pick for the
 * typed response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// Choose between the minimum and maximum number of the dice.
    /// </summary>
    public class SelectDiceActivation : Activation
    {
        public SelectDiceActivation(
            GameController gameController,
            BaseController source,
            IEnumerable<Die> choices,
            int minimumNumber,
            int maximumNumber,
            Action<SelectDiceActivation> response,
            IEnumerable<HeroCardController> decisionMakers)
            : base(gameController, source, decisionMakers, a => response((SelectDiceActivation)a))
        {
            this.DiceChoices = choices.ToList();
            this.MinimumNumber = minimumNumber;
            this.MaximumNumber = maximumNumber;
        }

        public IEnumerable<Die> DiceChoices { get; private set; }
        public int MinimumNumber { get; private set; }
        public int MaximumNumber { get; private set; }
        /// <summary>
        /// Starts as an empty list, so reading it before GiveInfo gives no dice rather than null.
        /// </summary>
        public IEnumerable<Die> SelectedDice { get; private set; } = new List<Die>();

        public void GiveInfo(IEnumerable<Die> dice)
        {
            // The dice are copied into a new list, and their count is not checked against
            // MinimumNumber or MaximumNumber in this class.
            this.SelectedDice = dice.ToList();
        }
    }
}
