using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// Each hero takes the dice of their card and items, and the level's heroic dice, from the
    /// general supply and rolls them. In a peril only the option's type and heroic dice are
    /// taken.
    /// </summary>
    public class GatherDiceStateController : StateController
    {
        public GatherDiceStateController(GameController gameController, State state) : base(gameController, state)
        {
        }

        public override void RunState(bool fromSavedGame)
        {
            foreach (HeroCardController hero in this.HeroCardControllers.ToList())
            {
                foreach (var dice in hero.DiceToGather.Where(d => !IsCurrentChallengePeril() || d.Key == DieType.Heroic || d.Key == this.CurrentPerilOptionDieType))
                {
                    MoveDice(FindAvailableDice(d => d.IsDieType(dice.Key)).Take(dice.Value).ToList(), hero.DicePool, MoveDieReason.HeroInventory);
                }
                var unrolled = hero.DicePool.FindDiceAtLocation(d => !d.HasCurrentValue).ToList();
                if (unrolled.Any())
                {
                    ActivateRollDice(
                        unrolled,
                        RollDiceReason.Encounter,
                        hero.ToEnumerable(),
                        a => unrolled.ForEach(d => this.Journal.Entries.Add(new InitialDieRollJournalEntry(this.GameController.Game, d))));
                }
            }
        }

        public override StateController GetNextStateController() => FindStateController(StateType.UseSkillsPlaceDice);
    }
}
