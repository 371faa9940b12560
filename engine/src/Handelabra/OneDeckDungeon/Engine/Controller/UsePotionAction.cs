/*
 * Decides at construction where the potion token comes from. DoAction then takes that token, logs
 * the use in the journal and runs the potion's effect with this action as its source.
 */
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// Spends a potion token, the party's or else one stored on a heroic feat, to carry out a
    /// potion's effect.
    /// </summary>
    public class UsePotionAction : GameAction
    {
        public UsePotionAction(GameController gameController, Game game, BaseController source, PotionController potion, bool isBeingUsedAutomatically) : base(gameController, game, source)
        {
            this.PotionBeingUsed = potion;
            this.IsBeingUsedAutomatically = isBeingUsedAutomatically;
            // A heroic feat's store is used only when the party has no tokens: the first hero
            // whose feat holds a token supplies it. Otherwise the field stays null, which means
            // the party's own tokens.
            if (game.PotionTokens == 0)
            {
                this.HeroicFeatProvidingPotionToken = this.HeroCardControllers.Select(h => h.HeroicFeatController).FirstOrDefault(f => f.HeroicFeat.PotionTokens > 0);
            }
        }

        public PotionController PotionBeingUsed { get; private set; }
        public bool IsBeingUsedAutomatically { get; private set; }
        public HeroicFeatController? HeroicFeatProvidingPotionToken { get; private set; }

        public override void DoAction()
        {
            AdjustPotionTokens(-1, this.HeroicFeatProvidingPotionToken);
            this.Journal.Entries.Add(new UsePotionJournalEntry(this.Game, this.PotionBeingUsed.Potion));
            // Set before DoEffect so the effect can reach this action while it runs.
            this.PotionBeingUsed.EffectController.SourceUsePotionAction = this;
            this.PotionBeingUsed.EffectController.DoEffect();
        }
    }
}
