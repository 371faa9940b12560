/*
 * Spends game time. Each unit moves the deck's top card to the discard while the stairs card is
 * not visible, and the spend is then journaled. The amount can be adjusted before the action runs.
 * Any amount beyond the time remaining becomes stairs tokens, which are placed one at a time after
 * the action.
 */
using System;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class SpendTimeAction : GameAction
    {
        public int AmountOfTimeBeingSpent { get; private set; }
        public int OriginalAmountOfTimeBeingSpent { get; private set; }
        public SpendTimeReason SpendTimeReason { get; private set; }

        public bool IsSufferingConsequences { get { return SpendTimeReason == SpendTimeReason.SufferingConsequences; } }
        public bool IsPerilPayment { get { return SpendTimeReason == SpendTimeReason.PerilPayment; } }
        public bool IsFromEffect { get { return SpendTimeReason == SpendTimeReason.Effect; } }

        public int AmountOfStairsTokensBeingAdded { get; private set; }
        public int? TimeRemainingAfterAction { get; private set; }

        public SpendTimeAction(GameController gameController, Game game, BaseController source, int amountOfTime, SpendTimeReason reason) : base(gameController, game, source)
        {
            // The requested amount is kept as given; AdjustTimeAmount adds it to the working
            // amount, which starts at 0.
            OriginalAmountOfTimeBeingSpent = amountOfTime;
            SpendTimeReason = reason;
            AdjustTimeAmount(amountOfTime);
        }

        public override void DoAction()
        {
            for (int i = 0; i < AmountOfTimeBeingSpent; i++)
            {
                // Once the stairs card is visible, the remaining units move no cards but still
                // count in the journal entry and in AmountOfTimeBeingSpent.
                if (!IsStairsCardVisible)
                {
                    MoveCard(Deck.TopCard, Discard);
                }
            }
            Journal.RecordSpendTimeJournalEntry(Game, AmountOfTimeBeingSpent, SpendTimeReason);

            // Captured after the cards have moved.
            TimeRemainingAfterAction = GameController.TimeRemaining;
        }

        public override string ToString()
        {
            return $"[SpendTimeAction: Amount={AmountOfTimeBeingSpent}, Reason={SpendTimeReason}]";
        }

        public override string ToFriendlyString()
        {
            if (IsFromEffect)
            {
                if (AmountOfStairsTokensBeingAdded > 0)
                {
                    return $"{Source.ToEffect().Title} causes {AmountOfTimeBeingSpent} time to be spent, which added {AmountOfStairsTokensBeingAdded} stairs tokens.";
                }
                else
                {
                    return $"{Source.ToEffect().Title} causes {AmountOfTimeBeingSpent} time to be spent.";
                }
            }
            else
            {
                if (AmountOfStairsTokensBeingAdded > 0)
                {
                    return $"Spent {AmountOfTimeBeingSpent} time, which added {AmountOfStairsTokensBeingAdded} stairs tokens.";
                }
                else
                {
                    return $"Spent {AmountOfTimeBeingSpent} time.";
                }
            }
        }

        public void AdjustTimeAmount(int adjustment)
        {
            // Clamped at 0 and recomputed on each relative adjustment, against the time remaining
            // at that moment. With 3 time remaining, spending 5 gives 2 stairs tokens; adjusting
            // by -4 then leaves 1 time and 0 tokens.
            AmountOfTimeBeingSpent = Math.Max(0, AmountOfTimeBeingSpent + adjustment);
            AmountOfStairsTokensBeingAdded = Math.Max(0, AmountOfTimeBeingSpent - GameController.TimeRemaining);
        }

        protected override void AfterAction()
        {
            // Places one token per pass, AmountOfStairsTokensBeingAdded times in total.
            for (int i = 0; i < AmountOfStairsTokensBeingAdded; i++)
            {
                PlaceStairsTokens(1);
            }
        }

    }
}
