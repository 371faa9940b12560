/*
 * Displays one door slot for an encounter card in one of three states: an empty space, a closed
 * door image, or, once the door is open, a card view scaled to the door's width. A card view is
 * reused when the same card is configured again. It is destroyed whenever the slot empties, closes
 * or changes card. ShowFullCard is pointed at the current view or at null in every path.
 */
using Handelabra.OneDeckDungeon.Engine.Controller;
using Handelabra.OneDeckDungeon.Engine.Model;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

namespace Handelabra.OneDeckDungeon.View
{
	public class DoorView : MonoBehaviour
	{
		public Button Button;
		public Image DoorImage;
		public EncounterCardView CardView;
		public ShowFullCard ShowFullCard;
		public TextMeshProUGUI DebugLabel;
		[NonSerialized]
		private EncounterCardController _card;

		public EncounterCardController Card
		{
			get
			{
				return _card;
			}
		}

		void Start()
		{

		}

		// Update is called once per frame
		void Update()
		{

		}

		public void ConfigureEmpty()
		{
			_card = null;
			DoorImage.color = Color.clear;
			// Turning off raycasts keeps taps from landing on an empty slot.
			DoorImage.raycastTarget = false;
			name = "Empty Door Space";
			DebugLabel.text = "Empty Space";
			if (CardView != null)
			{
				Destroy(CardView.gameObject);
				CardView = null;
			}
			ShowFullCard.CardView = null;
		}

		public void ConfigureWithCard(EncounterCardController card)
		{
			_card = card;
			DoorImage.raycastTarget = true;
			name = card.Identifier;
			DebugLabel.text = card.Identifier;
			if (card.IsDoorOpen)
			{
				DoorImage.color = Color.clear;
				if (this.CardView != null && this.CardView.Card != card)
				{
					// A door discarded before this one leaves its card view behind here.
					Destroy(this.CardView.gameObject);
					this.CardView = null;
				}
				if (this.CardView == null)
				{
					this.CardView = CardViewFactory.CreateCardView(card, CardViewFactory.CardViewType.FullCardFront, this.transform) as EncounterCardView;
					// Scale the card view so that it fits within the door...
					float doorWidth = this.GetComponent<RectTransform>().rect.width;
					float cardWidth = this.CardView.GetComponent<RectTransform>().rect.width;
					// The ratio fits the card's width to the door's; for example, a 200-wide door
					// and a 400-wide card give a scale of 0.5.
					float ratio = doorWidth / cardWidth;
					this.CardView.transform.localScale = ratio * Vector3.one;
				}
				else
				{
					// A view kept for the same card is refreshed rather than rebuilt.
					this.CardView.RefreshChallengeView();
				}
				this.CardView.DisableControls();
				this.ShowFullCard.CardView = this.CardView;
			}
			else
			{
				DoorImage.color = Color.white;
				if (CardView != null)
				{
					Destroy(CardView.gameObject);
					this.CardView = null;
				}
				ShowFullCard.CardView = null;
			}
		}
	}
}
