using System.Collections.Generic;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Controller;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// One card at full size; the cards shown with it can be stepped through. A hero's checklist is
    /// shown as its focuses, with a button to choose each focus, to mark each talent and to pick the
    /// basic skill; the hero's items and skills open in the card grid.
    /// </summary>
    public class FullCardPanel : MonoBehaviour
    {
        public RectTransform CardParent;
        public RectTransform ChecklistParent;
        public FocusView FocusViewPrefab;
        public CardViewPrefabs CardViewPrefabs;
        public CardGridPanel CardGridPanel;
        public Button ItemsButton;
        public Button SkillsButton;

        private List<CardController> _contextCards = new List<CardController>();
        private ChecklistController _checklist;

        public CardView FullCardView { get; private set; }

        private void Awake()
        {
            CardViewFactory.Prefabs = CardViewPrefabs;
            ItemsButton.onClick.AddListener(CardGridPanel.ShowHeroItems);
            SkillsButton.onClick.AddListener(CardGridPanel.ShowHeroSkills);
        }

        public void Show(ShowFullCard source)
        {
            CardController card = source.Card ?? source.CardView.Card;
            _contextCards = (source.ContextCards ?? new[] { card }).ToList();
            _checklist = source.Checklist;
            gameObject.SetActive(true);
            ShowCard(card);
        }

        public void ShowCard(CardController card)
        {
            RemoveCard();
            FullCardView = CardViewFactory.CreateCardView(card, CardViewFactory.CardViewType.FullCardFront, CardParent);
            FullCardView.DisableControls();
            ItemsButton.gameObject.SetActive(card.IsHero);
            SkillsButton.gameObject.SetActive(card.IsHero);
            // A campaign's checklist has no hero; a hero's card brings the one that the campaign links to that hero.
            if (_checklist != null && card.IsHero && (card.Identifier == _checklist.HeroIdentifier || _checklist.Campaign != null))
            {
                foreach (var focus in _checklist.Checklist.Focuses)
                {
                    FocusView view = Instantiate(FocusViewPrefab, ChecklistParent);
                    view.gameObject.SetActive(true);
                    view.name = focus.Identifier;
                    view.Configure(_checklist, focus);
                    view.ChooseFocusButton.onClick.AddListener(view.FocusButtonClicked);
                    foreach (var (talentView, talent) in view.GetComponentsInChildren<TalentView>().Zip(focus.Talents))
                    {
                        talentView.name = talent.Identifier;
                        talentView.MarkCheckboxButton.onClick.AddListener(talentView.MarkCheckbox);
                        // The basic skill picker is clicked to choose the next skill.
                        talentView.BasicSkillView.gameObject.AddComponent<MultiImageButton>().onClick.AddListener(talentView.ToggleBasicSkill);
                    }
                }
            }
        }

        public void RemoveCard()
        {
            if (FullCardView != null)
            {
                Destroy(FullCardView.gameObject);
            }
            ChecklistParent.DestroyAllChildren();
            FullCardView = null;
        }

        public void NextCard() => Step(1);
        public void PreviousCard() => Step(-1);

        private void Step(int direction)
        {
            int index = _contextCards.IndexOf(FullCardView.Card) + direction;
            if (index >= 0 && index < _contextCards.Count)
            {
                ShowCard(_contextCards[index]);
            }
        }

        public void Close()
        {
            RemoveCard();
            gameObject.SetActive(false);
        }
    }
}
