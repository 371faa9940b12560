/*
 * Shows an effect choice on the skill-style view tied to the activation's source, and sends the
 * player's pick back. The source is looked up across the activation's whole source chain in a
 * fixed order: skill, then heroic feat, then potion. Activate, Deactivate and SetEnabled each
 * repeat that lookup, so they all act on the same view. Activate dims the screen and passes a
 * callback that gives the choice to the activation and proceeds; Deactivate cancels the view's
 * selection and removes the dimming.
 */
using System.Linq;
using UnityEngine;

namespace Handelabra.OneDeckDungeon.View
{
    public class SelectEffectActivationView : ActivationView
    {
        public HeroesPanel HeroesPanel;
        public DimmingPanel DimmingPanel;
        public PotionPanel PotionPanel;

        public override void Activate(Engine.Controller.Activation activation)
        {
            Engine.Controller.SelectEffectActivation selectEffect = activation as Engine.Controller.SelectEffectActivation;
            SkillView skillView = FindSkillView(selectEffect);
            if (skillView != null)
            {
                DimmingPanel.Show(true);
                skillView.ConfigureWithSelectEffectActivation(selectEffect,
                    (choice) =>
                    {
                        selectEffect.GiveInfo(choice);
                        ProceedWithActivation(selectEffect);
                    });
            }
            else
            {
                // With no matching view, the error is logged and the editor is paused.
                Debug.LogError($"Unhandled SelectEffectActivation source: {selectEffect.Source}");
                Debug.Break();
            }
        }

        SkillView FindSkillView(Engine.Controller.SelectEffectActivation selectEffect)
        {
            SkillView view = null;
            var sources = selectEffect.GetSourcesRecursive();

            // skills
            Engine.Controller.BaseController source = sources.FirstOrDefault(s => s is Engine.Controller.SkillController);
            // Order matters: if any source in the chain is a skill, heroic feats and potions are
            // never checked, even when they appear earlier in the chain.
            if (source != null)
            {
                view = HeroesPanel.FindSkillView(source as Engine.Controller.SkillController);
            }
            else
            {
                // heroic feats
                source = sources.FirstOrDefault(s => s is Engine.Controller.HeroicFeatController);
                if (source != null)
                {
                    view = HeroesPanel.FindHeroicFeatView(source as Engine.Controller.HeroicFeatController);
                }
                else
                {
                    // potions
                    source = sources.FirstOrDefault(s => s is Engine.Controller.PotionController);
                    if (source != null)
                    {
                        view = PotionPanel.FindPotionView(source as Engine.Controller.PotionController);
                    }
                }
            }

            return view;
        }

        public override bool Deactivate(Engine.Controller.Activation activation)
        {
            SkillView skillView = FindSkillView(activation as Engine.Controller.SelectEffectActivation);
            if (skillView != null)
            {
                skillView.CancelSelectEffectActivation();
                DimmingPanel.Hide(true);
            }

            // Reports true even when no view was found and nothing was undone.
            return true;
        }

        public override void SetEnabled(Engine.Controller.Activation activation, bool enabled)
        {
            Engine.Controller.SelectEffectActivation selectEffect = activation as Engine.Controller.SelectEffectActivation;
            SkillView skillView = FindSkillView(selectEffect);
            if (skillView != null)
            {
                // The enabled argument is ignored; the view reads its state from the activation
                // itself.
                skillView.UpdateSelectEffectActivationEnabled(selectEffect);
            }
        }
    }
}
