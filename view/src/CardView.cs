using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Handelabra.OneDeckDungeon.Engine;
using Handelabra.OneDeckDungeon.Engine.Controller;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// A card: its title and picture, and the skill views on it.
    /// </summary>
    public class CardView : MonoBehaviour
    {
        public TextMeshProUGUI TitleLabel;
        public Image CardImage;
        public ShowFullCard ShowFullCard;
        public bool ShowSkillAvailability = true;

        protected List<SkillView> _skillViews = new List<SkillView>();

        public CardController Card { get; private set; }
        public IEnumerable<SkillView> SkillViews => _skillViews;

        /// <summary>
        /// The back of a card shows no title.
        /// </summary>
        public virtual void Configure(CardController controller, bool frontSide)
        {
            Card = controller;
            TitleLabel.text = frontSide ? controller.Title : "";
            foreach (SkillView view in _skillViews)
            {
                Destroy(view.gameObject);
            }
            _skillViews.Clear();
        }

        /// <summary>
        /// A card shown only to be looked at: its buttons and skills do nothing. A button on the card
        /// itself, which shows it at full size, stays.
        /// </summary>
        public void DisableControls()
        {
            ShowSkillAvailability = false;
            foreach (Button button in GetComponentsInChildren<Button>().Where(b => b.gameObject != gameObject))
            {
                button.interactable = false;
            }
        }

        /// <summary>
        /// The card shakes when a box of its challenge is covered.
        /// </summary>
        public IEnumerator ShowDamageAnimation(DieType dieType)
        {
            CardImage.transform.DOScale(1.05f, 0.1f).SetLoops(2, LoopType.Yoyo);
            yield return new WaitForSeconds(0.2f);
        }
    }
}
