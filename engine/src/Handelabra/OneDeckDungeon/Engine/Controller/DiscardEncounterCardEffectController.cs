/*
 * Ends the current encounter at once: encounter dice return to the general supply, the encounter
 * card is discarded, all activations are deactivated, and the next state is set to end of
 * encounter.
 */
using Handelabra.OneDeckDungeon.Engine.Controller;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class DiscardEncounterCardEffectController : EffectController
    {
        public DiscardEncounterCardEffectController(GameController gameController, Effect effect) : base(gameController, effect)
        {

        }

        public override void DoEffect()
        {
            ReturnAllEncounterDiceToGeneralSupply();
            MoveCard(CurrentEncounterCardController, Discard);
            DeactivateAll(true);
            SetNextState(StateType.EndOfEncounter);
        }
    }
}
