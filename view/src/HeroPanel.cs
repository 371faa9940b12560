/*
 * Extends the hero view with skills, the heroic feat, items, item popouts and a select button.
 * Configure keeps the existing skill views when the hero's skill list is unchanged in order and
 * rebuilds them otherwise; item views are rebuilt on every call. A selection callback is stored
 * and later called with this panel's card.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Controller;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// A hero in the game: wounds and poison, skills, heroic feat and items. While loot is
    /// claimed, the hero's items pop out.
    /// </summary>
    public class HeroPanel : HeroCardView
    {
        public RectTransform SkillParent;
        public SkillView SkillViewPrefab;
        public SkillView HeroicFeatView;
        public RectTransform ItemParent;
        public ItemView ItemViewPrefab;
        public RectTransform PopoutParent;
        public PopoutItemView PopoutItemViewPrefab;
        public Button SelectButton;

        /// <summary>
        /// Item views are destroyed and rebuilt on every Configure.
        /// </summary>
        private List<ItemView> _itemViews = new List<ItemView>();
        /// <summary>
        /// The skill controllers the current views were built for, in order.
        /// </summary>
        private List<SkillController> _skills = new List<SkillController>();
        private Action<CardController> _selected;

        public IEnumerable<ItemView> ItemViews => _itemViews;

        /// <summary>
        /// Skill views are made again only when the hero's skills change, so the activations
        /// shown on them stay.
        /// </summary>
        public override void Configure(CardController controller, bool frontSide)
        {
            // The old views are set aside so that, after the comparison, they are either kept or
            // destroyed.
            var skillViews = _skillViews.ToList();
            _skillViews.Clear();
            base.Configure(controller, frontSide);
            var hero = controller.ToHero();
            // SequenceEqual compares in order, so the same skills in a new order rebuild every
            // view.
            if (_skills.SequenceEqual(hero.SkillControllers))
            {
                _skillViews.AddRange(skillViews);
                skillViews.ForEach(v => v.RefreshText());
            }
            else
            {
                skillViews.ForEach(v => Destroy(v.gameObject));
                _skills = hero.SkillControllers.ToList();
                foreach (SkillController skill in _skills)
                {
                    SkillView view = Instantiate(SkillViewPrefab, SkillParent);
                    view.gameObject.SetActive(true);
                    view.name = skill.Identifier;
                    view.Configure(skill, ShowSkillAvailability);
                    _skillViews.Add(view);
                }
            }
            // The heroic feat view is reconfigured only when the controller changes; otherwise its
            // text is refreshed.
            if (HeroicFeatView.Controller != hero.HeroicFeatController)
            {
                HeroicFeatView.Configure(hero.HeroicFeatController, true);
            }
            else
            {
                HeroicFeatView.RefreshText();
            }
            _itemViews.ForEach(v => Destroy(v.gameObject));
            // One item view is made for each item of every encounter card in the hero's item
            // location, so one card can yield several views.
            _itemViews = hero.ItemLocation.EncounterCardControllers.SelectMany(e => e.Items).Select(item =>
            {
                ItemView view = Instantiate(ItemViewPrefab, ItemParent);
                view.gameObject.SetActive(true);
                view.Configure(item);
                return view;
            }).ToList();
        }

        public void ShowItemPopouts()
        {
            PopoutParent.gameObject.SetActive(true);
            // Unlike the item views, popouts are made one per encounter card, not one per item.
            foreach (EncounterCardController item in Card.ToHero().ItemLocation.EncounterCardControllers)
            {
                PopoutItemView view = Instantiate(PopoutItemViewPrefab, PopoutParent);
                view.gameObject.SetActive(true);
                view.Configure(item, null);
            }
        }

        public void HideItemPopouts()
        {
            PopoutParent.DestroyAllChildren();
            PopoutParent.gameObject.SetActive(false);
        }

        public void ConfigureWithSelection(Action<CardController> selected)
        {
            _selected = selected;
            // The button shows only while a callback is set; passing null hides it.
            SelectButton.gameObject.SetActive(selected != null);
        }

        public void SelectClicked()
        {
            // Does nothing when no callback is set.
            _selected?.Invoke(Card);
        }
    }
}
