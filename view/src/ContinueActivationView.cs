/*
 * Drives the single continue button, whose label names what is being skipped or ended, chosen from
 * the activation's ContinueReason. Clicking it normally proceeds at once, but when ending an
 * encounter with the ConfirmEndEncounter preference on (it defaults to true) and a die could still
 * go into an uncovered challenge box, a warning panel appears and only its confirm button
 * proceeds. Deactivate hides both the button and the warning.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Handelabra.OneDeckDungeon.Engine;
using Handelabra.OneDeckDungeon.Engine.Controller;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.View
{
    public class ContinueActivationView : ActivationView
    {
        public Button ContinueButton;
        public TextMeshProUGUI ContinueButtonLabel;
        public GameObject EndEncounterWarning;
        public Button ConfirmEndButton;
        public DimmingPanel DimmingPanel;

        public override void Activate(Activation activation)
        {
            ContinueButton.gameObject.SetActive(true);

            ContinueActivation ca = activation as ContinueActivation;

            UpdateButtonLabel(ca);

            ContinueButton.interactable = activation.IsEnabled;
            ContinueButton.onClick.RemoveAllListeners();
            ContinueButton.onClick.AddListener(() =>
            {
                bool warn = false;

                // The check runs at click time, so it sees the dice and boxes as they are when the
                // player clicks.
                if (ca.ContinueReason == ContinueReason.EndEncounter && PlayerPrefsX.GetBool("ConfirmEndEncounter", true))
                {
                    // Check for unfilled encounter boxes with movable dice OR dice targeted
                    // Auto-pass (i.e. no extra dialog) if there are no legit actions.

                    GameController gc = ca.GameController;

                    foreach (ChallengeBoxController box in gc.ActiveChallengeBoxesForCurrentChallenge.Where(b => !b.IsFullyCovered))
                    {
                        if (!box.IsMultiBox)
                        {
                            if (gc.DiceInDicePools.Any(d => gc.CanDieBePlacedInChallengeBox(d, box)))
                            {
                                // At least one die can be legally placed - show warning dialog
                                warn = true;
                                break;
                            }
                        }

                        // A multi box warns only if all placeable dice together can reach its
                        // value: with BoxValue 10, TotalDiceValue 4 and placeable dice showing 3
                        // and 5, 4 + 8 = 12 reaches 10 and the warning shows; dice with no current
                        // value count as 0, and a box with no BoxValue never warns.
                        if (box.IsMultiBox)
                        {
                            var validDice = gc.DiceInDicePools.Where(d => gc.CanDieBePlacedInChallengeBox(d, box));
                            int currentTotal = validDice.Select(d => d.CurrentValue ?? 0).Sum();
                            int? boxValue = box.BoxValue;
                            if (boxValue != null && currentTotal + box.TotalDiceValue >= boxValue)
                            {
                                // The legally placeable dice are enough to fill the box - show warning dialog
                                warn = true;
                                break;
                            }
                        }
                    }
                }

                // On a warning the continue button keeps its listener, so clicking it again just
                // reopens the warning; the confirm button clears its own listeners before
                // proceeding.
                if (warn)
                {
                    EndEncounterWarning.SetActive(true);
                    ConfirmEndButton.onClick.RemoveAllListeners();
                    ConfirmEndButton.onClick.AddListener(() =>
                    {
                        EffectsHelper.PlayEffect("EndEncounter");
                        ConfirmEndButton.onClick.RemoveAllListeners();
                        EndEncounterWarning.SetActive(false);
                        this.ProceedWithActivation(activation);
                    });
                }
                else
                {
                    // Removing the listeners first means a second click before Deactivate runs
                    // cannot proceed the same activation twice.
                    ContinueButton.onClick.RemoveAllListeners();
                    if (ca.ContinueReason == ContinueReason.EndEncounter)
                    {
                        EffectsHelper.PlayEffect("EndEncounter");
                    }
                    this.ProceedWithActivation(activation);
                }
            });

            // For a potion-use continue, the controller is asked to refresh all activation view
            // displays once the button is set up.
            if (ca.ContinueReason == ContinueReason.PotionUse)
            {
                this.GameViewController.UpdateActivationViewDisplays();
            }
        }

        public override bool Deactivate(Activation activation)
        {
            this.ContinueButton.gameObject.SetActive(false);
            this.ContinueButton.onClick.RemoveAllListeners();
            this.EndEncounterWarning.SetActive(false);
            return true;
        }

        public override void SetEnabled(Activation activation, bool enabled)
        {
            // Activate sets the same flag from IsEnabled; this keeps it in step afterwards.
            this.ContinueButton.interactable = enabled;
        }

        /// <summary>
        /// For StayOnFloor the label carries the current floor number, e.g. "Stay on Floor 3"; for
        /// EndEncounter it reads "End Round" when the current challenge is a boss.
        /// </summary>
        private void UpdateButtonLabel(ContinueActivation activation)
        {
            string label = "Skip"; // Dummy default, should always be at least one ContinueReason.

            GameController gameController = activation.GameController;

            switch (activation.ContinueReason)
            {
                case ContinueReason.EndEncounter:
                        label = gameController.IsCurrentChallengeBoss() ? "End Round" : "End Encounter";
                    break;
                case ContinueReason.DontAddDoor:
                    label = "Don't Add Door";
                    break;
                case ContinueReason.DontConvertToPotion:
                    label = "Don't Convert XP to Potion";
                    break;
                case ContinueReason.StayOnFloor:
                    label = $"Stay on Floor {gameController.DungeonCardController.CurrentFloorNumber}";
                    break;
                case ContinueReason.HeroicFeat:
                    label = "Skip Heroic Feat";
                    break;
                case ContinueReason.PotionUse:
                    label = "Don't Use Potion";
                    break;
            }

            ContinueButtonLabel.text = label;
        }
    }
}
