/*
 * Gives each offered challenge box's view a selection callback, which gives that box to the
 * activation and proceeds. Deactivate clears those callbacks, and boxes with no view found are
 * skipped in both steps.
 */
using Handelabra.OneDeckDungeon.Engine.Controller;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// A box is chosen by selecting its view.
    /// </summary>
    public class SelectChallengeBoxActivationView : ActivationView
    {
        public override void Activate(Activation activation)
        {
            var select = (SelectChallengeBoxActivation)activation;
            foreach (ChallengeBoxController box in select.ChallengeBoxChoices)
            {
                // Each callback captures its own box, since a C# foreach variable is fresh on
                // every pass.
                GameViewController.FindChallengeBoxView(box)?.ConfigureWithSelection(() =>
                {
                    select.GiveInfo(box);
                    ProceedWithActivation(select);
                });
            }
        }

        public override bool Deactivate(Activation activation)
        {
            foreach (ChallengeBoxController box in ((SelectChallengeBoxActivation)activation).ChallengeBoxChoices)
            {
                // Passing null removes the selection callback from the box's view.
                GameViewController.FindChallengeBoxView(box)?.ConfigureWithSelection(null);
            }
            return true;
        }

        public override void SetEnabled(Activation activation, bool enabled)
        {
        }
    }
}
