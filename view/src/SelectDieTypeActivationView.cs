/*
 * Lets the player answer a die-type choice by clicking a die. Activate highlights every die in all
 * dice pools, giving each a callback that passes the clicked die's type to the activation and then
 * proceeds. Deactivate finds the same dice and clears their highlights.
 */
using Handelabra.OneDeckDungeon.Engine.Controller;
using Handelabra.OneDeckDungeon.Engine.Model;
using System.Collections.Generic;

namespace Handelabra.OneDeckDungeon.View
{
    public class SelectDieTypeActivationView : ActivationView
    {
        public DiceUIPanel DiceUIPanel;

        IEnumerable<Die> FindDice(SelectDieTypeActivation selectDieType)
        {
            // currently, anyone can use du-ray6
            // since du-algat himself is Du-Ray, we can skip checking the target here
            return selectDieType.GameController.DiceInDicePools;
        }

        public override void Activate(Activation activation)
        {
            SelectDieTypeActivation selectDieType = activation as SelectDieTypeActivation;
            IEnumerable<Die> dice = FindDice(selectDieType);
            
            foreach (Die die in dice)
            {
                DiceUIPanel.HighlightDie(die, true, (clickedDie) =>
                {
                    // Only the die's type is passed on, not its value or its owner.
                    selectDieType.GiveInfo(clickedDie.DieType);
                    ProceedWithActivation(selectDieType);
                });
            }
        }

        public override bool Deactivate(Activation activation)
        {
            // Clearing depends on FindDice giving the same dice as it did at Activate; a die that
            // has left the pools since then keeps its highlight.
            IEnumerable<Die> dice = FindDice(activation as SelectDieTypeActivation);
            foreach (Die die in dice)
            {
                DiceUIPanel.HighlightDie(die, false);
            }

            return true;
        }
    }
}
