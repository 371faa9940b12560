/*
 * Shows a hero's wounds against health and keeps one child object per poison token under
 * PoisonTokenParent, adding or removing children on each Configure until the count matches the
 * hero's.
 */
using Handelabra.OneDeckDungeon.Engine.Controller;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// A hero: health, wounds and poison tokens.
    /// </summary>
    public class HeroCardView : CardView
    {
        public TextMeshProUGUI HealthLabel;
        public GameObject PoisonTokenPrefab;
        public Transform PoisonTokenParent;

        public override void Configure(CardController controller, bool frontSide)
        {
            base.Configure(controller, frontSide);
            var hero = controller.ToHero();
            HealthLabel.text = $"Wounds {hero.Wounds}/{hero.Health}";
            // The difference between the hero's tokens and the children shown: with 3 tokens and 5
            // children, -2 removes the last two.
            int tokens = hero.NumberOfPoisonTokens - PoisonTokenParent.childCount;
            if (tokens > 0)
            {
                AddPoisonTokens(tokens, true);
            }
            else if (tokens < 0)
            {
                RemovePoisonTokens(-tokens);
            }
        }

        /// <summary>
        /// New tokens that are not shown at once appear as the moving copies land on them.
        /// </summary>
        public void AddPoisonTokens(int count, bool showImmediately)
        {
            for (int i = 0; i < count; i++)
            {
                GameObject token = Instantiate(PoisonTokenPrefab, PoisonTokenParent);
                token.SetActive(true);
                // The token object is active and counts as a child, but its image stays off until
                // it is turned on.
                token.GetComponent<Image>().enabled = showImmediately;
            }
        }

        public void RemovePoisonTokens(int count)
        {
            for (int i = 0; i < count && PoisonTokenParent.childCount > 0; i++)
            {
                Transform token = PoisonTokenParent.GetChild(PoisonTokenParent.childCount - 1);
                // Destroy takes effect only at the end of the frame, so the token is unparented
                // first. Otherwise childCount would still include it, and the next pass would pick
                // the same token.
                token.SetParent(null);
                Destroy(token.gameObject);
            }
        }
    }
}
