using System.Linq;
using Handelabra.OneDeckDungeon.Engine;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// Runs the poison resistance roll, then goes to GatherDice for a boss challenge and to
    /// EndOfTurn for any other.
    /// </summary>
    public class ResistPoisonStateController : StateController
    {
        public ResistPoisonStateController ( GameController gameController, Model.State state ) : base ( gameController, state ) { }

        public override void RunState ( bool fromSavedGame )
        {
            // Rolls only on a fresh entry when the party must resist; on a saved-game reload
            // nothing is rolled or moved.
            if ( ! fromSavedGame && MustResistPoison () )
            {
                // The poison die goes into the single hero's pool before it is rolled.
                MoveDie ( PoisonDie, OnePlayerHero.DicePool, MoveDieReason.ResistPoison );

                ActivateRollDice (
                    PoisonDie.ToEnumerable (),
                    RollDiceReason.ResistPoison,
                    HeroCardControllers,
                    AfterDieRollResponse,
                    fromSavedGame: false
                );
            }
        }

        private void AfterDieRollResponse ( Activation activation )
        {
            RollDiceActivation rollDiceActivation = activation as RollDiceActivation;

            // Only the poison die was rolled, so the first die is the result.
            ResistPoison ( rollDiceActivation.DiceToRoll.First ().CurrentValue.Value, false );

            // have to put it back, even if it was resisted, or it can be used again
            MoveDie ( PoisonDie, OutOfGame, MoveDieReason.ReturningToOutOfGame );
        }

        public override StateController GetNextStateController ()
        {
            if ( IsCurrentChallengeBoss() )
            {
                // skip End of Turn--can't spend remaining dice, battle is over once the boss is beaten
                return FindStateController ( StateType.GatherDice );
            }
            else
            {
                return FindStateController ( StateType.EndOfTurn );
            }
        }
        
        public override void LeaveState ()
        {
            // leave the results of the roll on display until state is complete
            ResetDice ( GeneralSupply.FindDiceAtLocation ( ( die ) => die.HasCurrentValue ) );
        }

        public override string ToFriendlyString ()
        {
            return "The party resists poison...";
        }
    }
}
