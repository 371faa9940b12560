/*
 * Lets the player supply a number by clicking a die. Each candidate die is highlighted with a
 * callback that gives the die's current face value to the activation and then proceeds. Deactivate
 * repeats the same lookup to clear the highlights.
 */
using Handelabra.OneDeckDungeon.Engine.Controller;
using Handelabra.OneDeckDungeon.Engine.Model;
using System.Collections.Generic;

namespace Handelabra.OneDeckDungeon.View
{
    public class SelectNumberActivationView : ActivationView
    {
        public DiceUIPanel DiceUIPanel;

        IEnumerable<Die> FindDice(SelectNumberActivation selectNumber)
        {
            // Starts from all dice in all pools. If the source is an effect with an owning hero,
            // it narrows to that hero's pool, so an effect owned by one hero highlights only that
            // hero's dice.
            IEnumerable<Die> dice = selectNumber.GameController.DiceInDicePools;

            if (selectNumber.Source is EffectController)
            {
                var effect = selectNumber.Source as EffectController;
                if (effect.OwnerHeroCardController != null)
                {
                    dice = effect.OwnerHeroCardController.DicePool.Dice;
                }
            }
            return dice;
        }

        public override void Activate(Activation activation)
        {
            SelectNumberActivation selectNumber = activation as SelectNumberActivation;
            IEnumerable<Die> dice = FindDice(selectNumber);

            foreach (Die die in dice)
            {
                DiceUIPanel.HighlightDie(die, true, (clickedDie) =>
                {
                    // The number given is the die's current face value, not its type.
                    selectNumber.GiveInfo(clickedDie.CurrentValue.Value);
                    ProceedWithActivation(selectNumber);
                });
            }
        }

        public override bool Deactivate(Activation activation)
        {
            IEnumerable<Die> dice = FindDice(activation as SelectNumberActivation);
            foreach (Die die in dice)
            {
                DiceUIPanel.HighlightDie(die, false);
            }

            return true;
        }
    }
}
