/*
 * Totals the consequences of the challenge boxes left uncovered and applies them to the party in a
 * fixed order: time, then damage, then poison.
 */
using System.Collections.Generic;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// Each uncovered box costs its wounds, time and poison; against the boss, time is paid in
    /// wounds.
    /// </summary>
    public class SufferConsequencesAction : GameAction
    {
        public SufferConsequencesAction(GameController gameController, Game game, BaseController source) : base(gameController, game, source)
        {
            // The uncovered boxes are fixed when the action is built, not when it runs.
            this.ChallengeBoxesCausingConsequences = this.ActiveChallengeBoxesForCurrentChallenge.Where(b => !b.IsFullyCovered).ToList();
        }

        public IEnumerable<ChallengeBoxController> ChallengeBoxesCausingConsequences { get; private set; }

        public override void DoAction()
        {
            int time = this.ChallengeBoxesCausingConsequences.Sum(b => b.Time);
            int wounds = this.ChallengeBoxesCausingConsequences.Sum(b => b.Wounds + b.Skulls);
            int poison = this.IsForestOfShadowsMode ? this.ChallengeBoxesCausingConsequences.Sum(b => b.Poison) : 0;
            // OR-assigned, so once an uncovered box outside the boss fight sets the flag, it stays
            // set.
            this.Game.HasLeftAnEncounterBoxUncovered |= !IsCurrentChallengeBoss() && this.ChallengeBoxesCausingConsequences.Any();
            if (IsCurrentChallengeBoss())
            {
                // Example: boxes of (time 2, wounds 1) and (wounds 1, skulls 1) give time 2 and
                // wounds 3; against the boss this becomes wounds 5 and time 0.
                wounds += time;
                time = 0;
            }
            if (time > 0)
            {
                SpendTime(time, SpendTimeReason.SufferingConsequences);
            }
            if (wounds > 0)
            {
                DealDamage(wounds);
            }
            if (poison > 0)
            {
                // The hero with the fewest poison tokens gets the poison; OrderBy is stable, so a
                // tie goes to the earlier hero.
                MovePoisonTokens(null, this.HeroCardControllers.OrderBy(h => h.NumberOfPoisonTokens).First().Tokens, poison, MovePoisonTokensReason.Poison);
            }
        }
    }
}
