/*
 * Fills a scrolling grid with card views built from card controllers, spread over several frames
 * by a coroutine. Each call to ShowCards cancels any fill still running and clears the grid before
 * starting again. Every created view is wired to open the shared full-card panel when tapped, with
 * the whole card list as its context.
 */
using Handelabra.OneDeckDungeon.Engine.Controller;
using Handelabra.OneDeckDungeon.Engine.Model;
using Handelabra.OneDeckDungeon.View;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace Handelabra.OneDeckDungeon.View
{
	public class CardGrid : MonoBehaviour
	{
		public FullCardPanel FullCardPanel;
		public GridLayoutGroup Grid;
		public ScrollRect ScrollView;
		public RectTransform CellPrefab;
		public float CardViewScale;
		public float LandscapeInPortraitScale;
		public Vector2 LandscapeCellSize;
		public Vector2 PortraitCellSize;

		void Start()
		{

		}

		// Update is called once per frame
		void Update()
		{

		}

		/// <summary>
		/// Destroys all cells and scrolls back to the top, since a normalized vertical position of
		/// 1 is the top of a ScrollRect.
		/// </summary>
		public void Clear()
		{
			Grid.transform.DestroyAllChildren();
			ScrollView.verticalNormalizedPosition = 1;
			ScrollView.verticalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHide;
		}

		public void ShowCards(IEnumerable<CardController> cards, CardViewFactory.CardViewType cardViewType, bool landscapeCards)
		{
			// Stopping coroutines first keeps an unfinished earlier fill from adding cells into
			// the freshly cleared grid.
			StopAllCoroutines();
			Clear();
			StartCoroutine(ShowCardsCoroutine(cards, cardViewType, landscapeCards));
		}

		private IEnumerator ShowCardsCoroutine(IEnumerable<CardController> cards, CardViewFactory.CardViewType cardViewType, bool landscapeCards)
		{
			Grid.cellSize = landscapeCards ? LandscapeCellSize : PortraitCellSize;
			System.Diagnostics.Stopwatch watch = new System.Diagnostics.Stopwatch();
			watch.Start();
			foreach (CardController card in cards)
			{
				RectTransform cell = Instantiate(CellPrefab, Grid.transform);
				cell.gameObject.SetActive(true);
				cell.name = card.Identifier;

				CardView view = CardViewFactory.CreateCardView(card, cardViewType, cell);

				view.transform.localScale = Vector3.one * CardViewScale;
				// Encounter cards shown in a portrait grid get LandscapeInPortraitScale in place
				// of CardViewScale.
				if (!landscapeCards && card.CardType == CardType.EncounterCard)
				{
					view.transform.localScale = Vector3.one * LandscapeInPortraitScale;
				}

				if (view.ShowFullCard == null)
				{
					view.ShowFullCard = view.gameObject.AddComponent<ShowFullCard>();
				}

				view.ShowFullCard.FullCardPanel = FullCardPanel;
				view.ShowFullCard.CardView = view;
				view.ShowFullCard.Card = card;
				view.ShowFullCard.ContextCards = cards;
				var multiImageButton = view.gameObject.AddComponent<MultiImageButton>();
				multiImageButton.onClick.AddListener(view.ShowFullCard.Show);

				// disable controls, since this is just a grid view
				view.DisableControls();

				// an old-school FPS limiter, yo
				if (watch.ElapsedMilliseconds > 50)
				{
					watch.Reset();
					watch.Start();
					// Yields only after more than 50 ms of building, so a long list spreads over
					// frames while a short one finishes in a single frame.
					yield return null;
				}
			}
			// The viewport expands into the scrollbar's space only once every cell exists.
			ScrollView.verticalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHideAndExpandViewport;
			watch.Stop();
		}
	}
}
