/*
 * Offers a list of challenge boxes to the deciding heroes, with the reason for asking, and holds
 * the box given through GiveInfo. The response is wrapped so it receives this activation cast back
 * to its own type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.OneDeckDungeon.Engine.Controller
{
    public class SelectChallengeBoxActivation : Activation
    {
        public SelectChallengeBoxActivation(
            GameController gameController,
            BaseController source,
            IEnumerable<ChallengeBoxController> choices,
            Action<SelectChallengeBoxActivation> response,
            SelectChallengeBoxReason reason,
            IEnumerable<HeroCardController> decisionMakers)
            : base(gameController, source, decisionMakers, a => response((SelectChallengeBoxActivation)a))
        {
            this.ChallengeBoxChoices = choices.ToList();
            this.SelectChallengeBoxReason = reason;
        }

        public IEnumerable<ChallengeBoxController> ChallengeBoxChoices { get; private set; }
        public SelectChallengeBoxReason SelectChallengeBoxReason { get; private set; }
        /// <summary>
        /// Null until GiveInfo runs; a later call replaces the earlier box.
        /// </summary>
        public ChallengeBoxController SelectedChallengeBox { get; private set; }

        public void GiveInfo(ChallengeBoxController box)
        {
            this.SelectedChallengeBox = box;
        }
    }
}
