/*
 * Connects one challenge box on screen to a ChallengeBoxActivation: while the activation is
 * enabled the box view observes the active dice boxes, and every die placed into or removed from
 * the box is reported to the activation and followed by ProceedWithActivation. Activate sets this
 * up and shows the return-dice button, SetEnabled switches dice observation on and off, and
 * Deactivate stops observing and hides the button again. All three look the box view up through
 * GameViewController by the activation's ChallengeBoxController, and do nothing with it when none
 * is found.
 */
using UnityEngine;
using Handelabra.OneDeckDungeon.Engine.Model;
using Handelabra.OneDeckDungeon.Engine.Controller;
using UnityEngine.UI;

namespace Handelabra.OneDeckDungeon.View
{
    public class ChallengeBoxActivationView : ActivationView
    {
        public override void Activate(Activation activation)
        {
            ChallengeBoxActivation cba = activation as ChallengeBoxActivation;

            ChallengeBoxView boxView = this.GameViewController.FindChallengeBoxView(cba.ChallengeBoxController);
            if (boxView != null)
            {
                // Dice are observed here only when the activation starts enabled; otherwise a
                // later SetEnabled(true) starts observing instead.
                if (cba.IsEnabled)
                {
                    boxView.ObserveDiceBoxes(this.GameViewController.ActiveDiceBoxes.Values);
                }

                // Each placement or removal proceeds the activation at once, so one Activate can
                // lead to many proceeds.
                boxView.ConfigureWithActivation(cba, (Die placedDie) => {
                    cba.PlaceDie(placedDie);
                    this.ProceedWithActivation(cba);
                }, (Die removedDie) => {
                    cba.RemoveDie(removedDie);
                    this.ProceedWithActivation(cba);
                });

                // The return-dice button is shown here and hidden again on Deactivate.
                Button returnDiceButton = this.GameViewController.FindReturnDiceButton();
                if (returnDiceButton != null)
                {
                    returnDiceButton.gameObject.SetActive(true);
                }
            }
            else
            {
                Debug.LogWarning("Could not find challenge box view for " + cba.ChallengeBoxController);
            }
        }

        public override bool Deactivate(Activation activation)
        {
            ChallengeBoxActivation cba = activation as ChallengeBoxActivation;
            ChallengeBoxView boxView = this.GameViewController.FindChallengeBoxView(cba.ChallengeBoxController);
            if (boxView != null)
            {
                boxView.StopObservingDiceBoxes(this.GameViewController.ActiveDiceBoxes.Values);
                this.GameViewController.FindReturnDiceButton().gameObject.SetActive(false);
            }

            return true;
        }

		public override void SetEnabled(Activation activation, bool enabled)
		{
            ChallengeBoxActivation cba = activation as ChallengeBoxActivation;
			ChallengeBoxView boxView = this.GameViewController.FindChallengeBoxView(cba.ChallengeBoxController);
            if (boxView != null)
            {
                if (enabled)
                {
                    boxView.ObserveDiceBoxes(this.GameViewController.ActiveDiceBoxes.Values);
                }
                else
                {
                    boxView.StopObservingDiceBoxes(this.GameViewController.ActiveDiceBoxes.Values);
                }
            }
        }
    }
}
