/*
 * Rebuilds the box views of a challenge on each Configure call. Old views are destroyed, one view
 * is made per box, and the effect line is shown only when the challenge has an effect.
 * FindChallengeBoxView maps a box controller back to its view.
 */
using System.Collections.Generic;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Controller;
using UnityEngine;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// The boxes of a challenge (for a peril, of each option) and its effect.
    /// </summary>
    public class ChallengeView : MonoBehaviour
    {
        public RectTransform BoxParent;
        public ChallengeBoxView ChallengeBoxViewPrefab;
        public FoeEffectView FoeEffectView;

        private List<ChallengeBoxView> _boxViews = new List<ChallengeBoxView>();

        public void Configure(ChallengeController challenge)
        {
            Clear();
            // A peril shows one box per option, taken from each option's box; any other challenge
            // shows its own boxes.
            var boxes = challenge is PerilController peril ? peril.PerilOptionControllers.Select(o => o.ChallengeBoxController) : challenge.ChallengeBoxControllers;
            foreach (ChallengeBoxController box in boxes)
            {
                ChallengeBoxView view = Instantiate(ChallengeBoxViewPrefab, BoxParent);
                view.gameObject.SetActive(true);
                // Count is read before Add, so the views are named Box0, Box1 and so on in
                // creation order.
                view.name = "Box" + _boxViews.Count;
                view.Configure(box);
                _boxViews.Add(view);
            }
            FoeEffectView.gameObject.SetActive(challenge.HasEffect);
            FoeEffectView.Label.text = challenge.HasEffect ? $"{challenge.EffectController.Title}: {challenge.EffectController.ShortBody}" : "";
        }

        public void Clear()
        {
            _boxViews.ForEach(v => Destroy(v.gameObject));
            _boxViews.Clear();
            // Clear also hides the effect, and Configure shows it again only when the challenge
            // has one.
            FoeEffectView.gameObject.SetActive(false);
        }

        /// <summary>
        /// Returns null when the box is not shown in this view.
        /// </summary>
        public ChallengeBoxView FindChallengeBoxView(ChallengeBoxController box) => _boxViews.FirstOrDefault(v => v.Box == box);
    }
}
