using Handelabra.OneDeckDungeon.Engine;
using Handelabra.OneDeckDungeon.Engine.Controller;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Handelabra.OneDeckDungeon.View
{
	public class CardGridPanel : MonoBehaviour
	{
		public CardGrid CardGrid;
		public TextMeshProUGUI TitleLabel;
		public FullCardPanel FullCardPanel;

		private CardController _originatingCard;

		void Start()
		{

		}

		// Update is called once per frame
		void Update()
		{

		}

		public void ShowCardGrid(IEnumerable<CardController> cards, CardViewFactory.CardViewType cardViewType, bool landscapeCards, string title)
		{
			this.gameObject.SetActive(true);
			CardGrid.ShowCards(cards, cardViewType, landscapeCards);
			TitleLabel.text = title;
		}

		public void ShowHeroItems()
		{
			ShowHeroCards(true);
		}

		public void ShowHeroSkills()
		{
			ShowHeroCards(false);
		}

		/// <summary>
		/// Requires a card shown in the full card panel, and that card must convert to a hero.
		/// </summary>
		private void ShowHeroCards(bool showItems)
		{
			// Figure out the subset of cards we want to show
			CardView currentFullCardView = FullCardPanel.FullCardView;
			HeroCardController currentHero = currentFullCardView.Card.ToHero();
			// Remembered so that closing this panel brings the hero's full card back.
			_originatingCard = currentHero;
			LocationController location = showItems ? currentHero.ItemLocation : currentHero.SkillLocation;
			string title = showItems ? $"{currentHero.Title} Items" : $"{currentHero.Title} Skills";

			ShowCardGrid(location.CardControllers, CardViewFactory.CardViewType.FullCardFront, true, title);

			// Hide the full card view, since we're done looking at it and need its controller/model to show the grid
			FullCardPanel.RemoveCard();
			FullCardPanel.gameObject.SetActive(false);
		}

		/// <summary>
		/// Runs whenever the panel is disabled; grids not opened from a hero leave _originatingCard
		/// null and change nothing.
		/// </summary>
		private void OnDisable()
		{
			if (_originatingCard != null)
			{
				FullCardPanel.gameObject.SetActive(true);
				FullCardPanel.ShowCard(_originatingCard);
				// Cleared so a later disable does not reopen the hero a second time.
				_originatingCard = null;
			}
		}
	}
}
