/*
 * Builds a basic skill card by letting the base card view configure itself first, then adding one
 * skill view cloned from a prefab under the skill parent. The new view is bound to the card's
 * skill controller when one exists, and it shares this card's full-card panel. It is sized to the
 * parent's width and recorded in the inherited skill view list, so later code can treat it like
 * any other skill view on the card.
 */
using Handelabra.OneDeckDungeon.Engine.Controller;
using Handelabra.OneDeckDungeon.View;
using UnityEngine;

namespace Handelabra.OneDeckDungeon.View
{
    public class BasicSkillCardView : CardView
    {
        public RectTransform SkillParent;
        public SkillView SkillViewPrefab;

        public override void Configure(CardController controller, bool frontSide)
        {
            base.Configure(controller, frontSide);

            BasicSkillCardController basicSkillCardController = controller as BasicSkillCardController;

            if (SkillParent != null && SkillViewPrefab != null)
            {
                // The clone is parented at creation and then switched on, so the prefab's own
                // active state does not matter.
                SkillView skillView = Instantiate<SkillView>(SkillViewPrefab, SkillParent);
                skillView.gameObject.SetActive(true);

                if (basicSkillCardController.SkillController != null)
                {
                    skillView.Configure(basicSkillCardController.SkillController, ShowSkillAvailability);
                }

                if (this.ShowFullCard != null && skillView.ShowFullCard != null)
                {
                    skillView.ShowFullCard.FullCardPanel = this.ShowFullCard.FullCardPanel;
                }

                // The width comes from the parent rect as it is laid out at configure time.
                skillView.SetWidth(SkillParent.rect.width);

                _skillViews.Add(skillView);
            }
        }
    }
}
