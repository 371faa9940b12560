/*
 * Asks all heroes to pick a peril option. GiveInfo stores the pick, and SelectedPerilOption stays
 * null until it is called. The response is called with this activation cast back to its own type,
 * so it can read the pick.
 */
using System;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class PerilOptionsActivation : Activation
    {
        public PerilOptionsActivation(
            GameController gameController,
            BaseController source,
            PerilController peril,
            Action<PerilOptionsActivation> response)
            : base(gameController, source, gameController.HeroCardControllers, a => response((PerilOptionsActivation)a))
        {
            this.PerilController = peril;
        }

        public PerilController PerilController { get; private set; }
        public PerilOptionController SelectedPerilOption { get; private set; }

        public void GiveInfo(PerilOptionController option)
        {
            this.SelectedPerilOption = option;
        }
    }
}
