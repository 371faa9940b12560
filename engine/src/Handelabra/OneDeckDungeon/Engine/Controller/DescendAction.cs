using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class DescendAction : GameAction
    {
        public DescendAction(GameController gameController, Model.Game game, BaseController source)
            : base(gameController, game, source)
        {
        }

        public override void DoAction()
        {
            // remove the tokens
            AdjustStairsTokens(-this.StairsCardController.NumberOfTokens);

            // Discarding the open encounters first lets the reshuffle below return them to the
            // deck on floors below 3.
            MoveCards(this.DoorArea.CardControllers, this.Discard);

            // shuffle the discard pile and put it into the dungeon deck (only before floor 3)
            if (CurrentDungeonFloorNumber < 3)
            {
                ShuffleCards(this.Discard);
                MoveCards(this.Discard.CardControllers, this.Deck);
            }

            // move ahead a dungeon floor
            IncreaseDungeonFloor();

            // Reveal the dungeon boss if possible
            if (CurrentDungeonFloorNumber > 3)
            {
                // Checked after the increase, so descending from floor 3 reaches 4 and reveals the
                // boss.
                RevealDungeonBoss();
            }

            // A boss as current challenge goes to the TriggerNaturalProwess state; no current
            // challenge falls back to Default.
            StateType newState = (CurrentChallengeController != null && CurrentChallengeController.IsBoss) ? StateType.TriggerNaturalProwess : StateType.Default;
            SetNextState(newState);
        }

        public override string ToFriendlyString()
        {
            return "The party has descended.";
        }
    }
}
