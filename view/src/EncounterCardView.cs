/*
 * Fills an encounter card. The base Configure sets the title and removes old skill views, then the
 * info line and challenge boxes are set, and the front side gets one new reward view.
 */
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Controller;
using TMPro;
using UnityEngine;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// A foe or peril: its challenge, experience and items, and the skill or potion it offers.
    /// </summary>
    public class EncounterCardView : CardView
    {
        public ChallengeView ChallengeView;
        public TextMeshProUGUI InfoLabel;
        public RectTransform SkillParent;
        public SkillView SkillViewPrefab;

        public override void Configure(CardController controller, bool frontSide)
        {
            base.Configure(controller, frontSide);
            var encounter = controller.ToEncounter();
            // The back side leaves the info line empty.
            InfoLabel.text = frontSide ? $"{encounter.EncounterType}, {encounter.ExperiencePoints} XP, items: {string.Join(" ", encounter.Items)}" : "";
            // The challenge boxes are shown on both sides.
            RefreshChallengeView();
            if (frontSide)
            {
                SkillView skillView = Instantiate(SkillViewPrefab, SkillParent);
                skillView.gameObject.SetActive(true);
                skillView.name = encounter.Identifier + "Reward";
                // The reward is the encounter's skill when it has one, and its potion otherwise.
                skillView.Configure(encounter.HasSkillReward ? encounter.SkillController : encounter.PotionController, ShowSkillAvailability);
                _skillViews.Add(skillView);
            }
        }

        public void RefreshChallengeView()
        {
            // Can be called alone to rebuild the boxes from the card's current challenge.
            ChallengeView.Configure(Card.ToEncounter().ChallengeController);
        }
    }
}
