/*
 * Moves poison tokens between two locations, and either end may be null. The amount is clamped at
 * construction against the tokens the source holds then. DoAction therefore subtracts and adds the
 * same number, so the tokens taken from one side equal the tokens given to the other.
 */
using System;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// Moves poison tokens onto or off a hero's tokens; a null location is the supply.
    /// </summary>
    public class MovePoisonTokensAction : GameAction
    {
        public MovePoisonTokensAction(
            GameController gameController,
            Game game,
            BaseController source,
            LocationController? from,
            LocationController? to,
            int amount,
            MovePoisonTokensReason reason)
            : base(gameController, game, source)
        {
            this.FromLocationController = from;
            this.ToLocationController = to;
            // Example: asking to move 3 from a location holding 2 moves 2; with a null source the
            // full amount is used, because nothing limits it.
            this.PoisonTokensActuallyMoved = Math.Min(amount, from?.PoisonTokens ?? amount);
            this.MovePoisonTokensReason = reason;
        }

        public LocationController? FromLocationController { get; private set; }
        public LocationController? ToLocationController { get; private set; }
        public int PoisonTokensActuallyMoved { get; private set; }
        public MovePoisonTokensReason MovePoisonTokensReason { get; private set; }

        public override void DoAction()
        {
            if (this.FromLocationController != null)
            {
                ((Location)this.FromLocationController.BaseModel).PoisonTokens -= this.PoisonTokensActuallyMoved;
            }
            if (this.ToLocationController != null)
            {
                ((Location)this.ToLocationController.BaseModel).PoisonTokens += this.PoisonTokensActuallyMoved;
            }
        }
    }
}
