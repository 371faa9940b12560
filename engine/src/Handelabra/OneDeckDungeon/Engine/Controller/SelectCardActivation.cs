/*
 * Offers a fixed list of cards to the deciding heroes and holds the one they pick. The typed
 * response is wrapped in an action on Activation that casts back to this class. GiveInfo has to
 * come before Complete, because Complete only goes on to the base when a card is held.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    /// <summary>
    /// Choose one of the cards; with no card given, a cancellable choice does nothing.
    /// </summary>
    public class SelectCardActivation : Activation
    {
        public SelectCardActivation(
            GameController gameController,
            BaseController source,
            IEnumerable<CardController> choices,
            SelectCardsReason reason,
            Action<SelectCardActivation> response,
            bool allowCancel,
            IEnumerable<HeroCardController> decisionMakers)
            : base(gameController, source, decisionMakers, a => response((SelectCardActivation)a))
        {
            // ToList copies the choices once, so later changes to the passed sequence do not
            // change what is offered.
            this.CardChoices = choices.ToList();
            this.SelectCardsReason = reason;
            this.AllowCancel = allowCancel;
        }

        public IEnumerable<CardController>? CardChoices { get; private set; }
        public SelectCardsReason SelectCardsReason { get; private set; }
        public bool AllowCancel { get; private set; }
        public CardController SelectedCard { get; private set; }

        public void GiveInfo(CardController card)
        {
            this.SelectedCard = card;
        }

        public override void Complete()
        {
            // A null SelectedCard skips base.Complete; AllowCancel is only stored and is not read
            // here.
            if (this.SelectedCard != null)
            {
                base.Complete();
            }
        }
    }
}
