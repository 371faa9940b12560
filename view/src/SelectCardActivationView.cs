/*
 * Sends a card choice to the heroes panel when every choice is a hero, and to the exploration
 * panel otherwise. Both panels report clicks back to Choose, which gives the card and proceeds
 * only if it is one of the choices. Deactivate uses the same test to reach the same panel, and
 * SetEnabled runs Activate again.
 */
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Controller;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// A choice of heroes is made on the heroes' panels, any other card choice on the doors.
    /// </summary>
    public class SelectCardActivationView : ActivationView
    {
        public ExplorationPanel ExplorationPanel;
        public HeroesPanel HeroesPanel;

        public override void Activate(Activation activation)
        {
            var select = (SelectCardActivation)activation;
            // All is true on an empty list, so a choice with no cards goes to the heroes panel.
            if (select.CardChoices.All(c => c.IsHero))
            {
                HeroesPanel.ConfigureWithSelectCardActivation(select, card => Choose(select, card));
            }
            else
            {
                ExplorationPanel.ConfigureWithSelectCardActivation(select, card => Choose(select, card));
            }
        }

        private void Choose(SelectCardActivation select, CardController card)
        {
            // Clicks on cards outside the choices are ignored.
            if (select.CardChoices.Contains(card))
            {
                select.GiveInfo(card);
                ProceedWithActivation(select);
            }
        }

        /// <summary>
        /// A choice that may be cancelled goes on without a card.
        /// </summary>
        public void CancelClicked()
        {
            // Searches the game controller's current activations for the first one that allows
            // cancelling, rather than the one shown. Proceeding without GiveInfo passes no card.
            var select = GameViewController.GameController.Activations.OfType<SelectCardActivation>().FirstOrDefault(a => a.AllowCancel);
            if (select != null)
            {
                ProceedWithActivation(select);
            }
        }

        public override bool Deactivate(Activation activation)
        {
            var select = (SelectCardActivation)activation;
            if (select.CardChoices.All(c => c.IsHero))
            {
                HeroesPanel.Deactivate(select);
            }
            else
            {
                ExplorationPanel.Deactivate(select);
            }
            return true;
        }

        public override void SetEnabled(Activation activation, bool enabled)
        {
            // The enabled flag is not passed on; the panel is configured again from the
            // activation.
            Activate(activation);
        }
    }
}
