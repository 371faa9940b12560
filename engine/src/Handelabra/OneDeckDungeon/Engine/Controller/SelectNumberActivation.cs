/*
 * Asks every hero for a number and stores it for the typed response; SelectedNumber stays 0 until
 * GiveInfo runs, and no range is checked here.
 */
using System;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// Choose a number, shown by a die's value.
    /// </summary>
    public class SelectNumberActivation : Activation
    {
        public SelectNumberActivation(GameController gameController, BaseController source, Action<SelectNumberActivation> response)
            : base(gameController, source, gameController.HeroCardControllers, a => response((SelectNumberActivation)a))
        {
        }

        public int SelectedNumber { get; private set; }

        public void GiveInfo(int number)
        {
            this.SelectedNumber = number;
        }
    }
}
