/*
 * A persistent choice that merges two dice into a heroic die. It can be offered only when the
 * supply holds a heroic die and some hero has at least two non-heroic dice of one type that show a
 * value. GiveInfo records the chosen dice, and Complete converts them only if exactly two were
 * given. The selection is cleared either way.
 */
using System.Collections.Generic;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// Two dice of one type from a hero's pool become a heroic die showing the lower value.
    /// </summary>
    public class ConvertDiceToHeroicDieActivation : Activation
    {
        private List<Die> _dice = new List<Die>();

        public ConvertDiceToHeroicDieActivation(GameController gameController, BaseController source) : base(gameController, source, gameController.HeroCardControllers, null)
        {
        }

        public override bool IsPersistent => true;

        public override bool CanBeEnabledNow() => this.GameController.GeneralSupply.FindHeroicDice().Any()
            && this.GameController.HeroCardControllers.Any(h => h.DicePool.Dice.Where(d => d.HasCurrentValue && !d.IsHeroic()).GroupBy(d => d.DieType).Any(g => g.Count() > 1));

        public void GiveInfo(IEnumerable<Die> dice)
        {
            this._dice = dice.ToList();
        }

        public override void Complete()
        {
            if (this._dice.Count == 2)
            {
                this.GameController.ConvertDiceToHeroicDie(this._dice[0], this._dice[1]);
            }
            this._dice.Clear();
        }
    }
}
