/*
 * Animates a hero's skill being replaced by another card's skill. WillPerformAction stops the old
 * skill view from refreshing before the action takes effect. The coroutine started by
 * DidPerformAction then fades that view out, configures it with the new skill and fades it back
 * in.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


using Handelabra;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.OneDeckDungeon;
using Handelabra.OneDeckDungeon.Engine;
using Handelabra.OneDeckDungeon.Engine.Controller;
using DG.Tweening;

namespace Handelabra.OneDeckDungeon.View
{
    public class ReplaceSkillActionView : GameActionView
    {
        public HeroesPanel HeroesPanel;
        public GameObject ParticlePrefab;
        public override void WillPerformAction(GameAction action)
        {
            SkillView old = HeroesPanel.FindSkillView((action as ReplaceSkillAction).SkillControllerBeingReplaced);
            
            // we disable refreshing just because setting the loc to zero ends up refreshing the view
            // and we don't want that since we fade it out and then update it.
            if (old != null)
            {
                old.PreventRefreshing = true;
            }
        }

        public override void DidPerformAction(GameAction action)
        {
            StartCoroutine(AnimateThenFinishProcessing(AnimateAction(action as ReplaceSkillAction), action));
        }

        private IEnumerator AnimateAction(ReplaceSkillAction replace)
        {
            EffectsHelper.PlayEffect("ReplaceSkill");

            SkillView view = HeroesPanel.FindSkillView(replace.SkillControllerBeingReplaced);
            if (view != null)
            {
                Debug.Log("ReplaceSkillActionView refreshing skill", view);
                GameObject particles = Instantiate(ParticlePrefab);
                RectTransform rt = view.GetComponent<RectTransform>();
                Vector3[] worldCorners = new Vector3[4];
                // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right in that
                // order, so the particles are placed at the horizontal center of the view's bottom
                // edge.
                rt.GetWorldCorners(worldCorners);
                var x = (worldCorners[0].x + worldCorners[2].x) / 2;
                var y = worldCorners[0].y;
                particles.transform.position = new Vector3(x, y, 0);

                float duration = 1.5f;
                // Over the 1.5 s total, the view fades out in 0.5 s, stays hidden until 1.0 s,
                // then fades back in during the last 0.5 s.
                float fadeDuration = duration / 3;

                Graphic[] fadeGraphics = new Graphic[] {
                    view.TitleLabel,
                    view.BodyLabel,
                    view.SquiggleImage,
                    view.MagicCostImage,
                    view.MagicCostLabel
                };

                foreach(Graphic graphic in fadeGraphics)
                {
                    graphic.DOFade(0.0f, fadeDuration);
                }

                yield return new WaitForSeconds(fadeDuration * 2);

                // Refreshing is turned back on just before Configure, so the view takes the new
                // skill while it is still faded out.
                view.PreventRefreshing = false;
                view.Configure(replace.NewCard.SkillController, true);

                foreach(Graphic graphic in fadeGraphics)
                {
                    graphic.DOFade(1.0f, fadeDuration);
                }

                yield return new WaitForSeconds(fadeDuration);
            }
        }
    }
}
