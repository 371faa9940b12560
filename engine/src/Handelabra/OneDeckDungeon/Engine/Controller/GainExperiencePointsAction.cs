/*
 * Moves an encounter card into experience. ExperiencePoints is read from the card on each access
 * rather than stored.
 */
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// Takes an encounter card as experience: it goes under the current level.
    /// </summary>
    public class GainExperiencePointsAction : GameAction
    {
        public GainExperiencePointsAction(GameController gameController, Game game, BaseController source, EncounterCardController encounter) : base(gameController, game, source)
        {
            this.Encounter = encounter;
        }

        public EncounterCardController Encounter { get; private set; }
        public int ExperiencePoints => this.Encounter.ExperiencePoints;

        public override void DoAction()
        {
            // The current level is looked up when the action is performed, not when it is created,
            // so the card goes to whichever level is current at that moment.
            MoveCard(this.Encounter, this.CurrentLevelController.ExperienceLocation);
        }
    }
}
