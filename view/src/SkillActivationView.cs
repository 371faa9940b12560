/*
 * Presents a skill activation on the owning hero's skill view. Activate wires the view to proceed
 * when the skill is used. If the activation is enabled, the view watches the hero's dice box for
 * skills with a cost die type, and outside the in-stage-effect state the screen is dimmed and the
 * skill's canvas sorts on its own; if disabled, the view is only marked disabled. Deactivate
 * cancels and undoes the watching and dimming under the same tests. SetEnabled forwards the new
 * state together with the dice box.
 */
using Handelabra.OneDeckDungeon.Engine;
using Handelabra.OneDeckDungeon.Engine.Controller;

namespace Handelabra.OneDeckDungeon.View
{
    public class SkillActivationView : ActivationView
    {
        public HeroesPanel HeroesPanel;
        public DimmingPanel DimmingPanel;

        public override void Activate(Activation activation)
        {
            SkillActivation skillActivation = activation as SkillActivation;
            SkillView skillView = HeroesPanel.FindSkillView(skillActivation.SkillController);
            skillView.ConfigureWithActivation(skillActivation, () => ProceedWithActivation(activation));

            // The dice box is fetched here even when disabled, because SetActivationEnabled needs
            // it too.
            DiceBox diceBox = GameViewController.FindDiceBox(skillActivation.SkillController.OwnerHeroCardController);

            if (skillActivation.IsEnabled)
            {
                if (skillActivation.SkillController.CostDieType != null)
                {
                    skillView.ObserveDiceBox(diceBox);
                }

                // `is` binds tighter than `==`, so this reads as (state is InStageEffect) ==
                // false, meaning any other state.
                if (skillActivation.GameController.CurrentStateController.StateType is StateType.InStageEffect == false)
                {
                    DimmingPanel.Show(true);
                    // Lets the skill's canvas use its own sorting order instead of its parent's
                    // while the dimming panel is shown.
                    skillView.Canvas.overrideSorting = true;
                }
            }
            else
            {
                skillView.SetActivationEnabled(activation, false, diceBox);
            }
        }

        public override bool Deactivate(Activation activation)
        {
            var skillActivation = activation as SkillActivation;
            SkillView skillView = HeroesPanel.FindSkillView(skillActivation.SkillController);
            
            skillView.CancelActivation(skillActivation);

            DiceBox diceBox = GameViewController.FindDiceBox(skillActivation.SkillController.OwnerHeroCardController);
            // Stops observing whenever the skill has a cost die type, including activations that
            // were disabled and never started observing.
            if (skillActivation.SkillController.CostDieType.HasValue)
            {
                skillView.StopObservingDiceBox(diceBox);
            }

            // The state is checked again at deactivation time, so Show and Hide only pair up when
            // the state matches the one at activation.
            if (skillActivation.GameController.CurrentStateController.StateType is StateType.InStageEffect == false)
            {
                DimmingPanel.Hide(true);
                skillView.Canvas.overrideSorting = false;
            }
            
            return true;
        }

        public override void SetEnabled(Activation activation, bool enabled)
        {
            SkillActivation skillActivation = activation as SkillActivation;
            SkillView skillView = HeroesPanel.FindSkillView(skillActivation.SkillController);
            DiceBox diceBox = GameViewController.FindDiceBox(skillActivation.SkillController.OwnerHeroCardController);
            skillView.SetActivationEnabled(activation, enabled, diceBox);
        }
    }
}
