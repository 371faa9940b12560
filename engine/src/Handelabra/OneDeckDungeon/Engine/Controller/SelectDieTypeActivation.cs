using System;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// Choose a type of die, shown by a die of that type.
    /// </summary>
    public class SelectDieTypeActivation : Activation
    {
        public SelectDieTypeActivation(GameController gameController, BaseController source, Action<SelectDieTypeActivation> response)
            : base(gameController, source, gameController.HeroCardControllers, a => response((SelectDieTypeActivation)a))
        {
        }

        public DieType SelectedDieType { get; private set; }

        public void GiveInfo(DieType dieType)
        {
            this.SelectedDieType = dieType;
        }
    }
}
