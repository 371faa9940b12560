/*
 * Shows one encounter card in a popout, with its convert-XP button set up from the same card.
 */
using Handelabra.OneDeckDungeon.Engine.Controller;
using UnityEngine;
using UnityEngine.Events;

namespace Handelabra.OneDeckDungeon.View
{
	public class PopoutItemView : MonoBehaviour
	{
		public EncounterCardView EncounterCardView;
		public ConvertXPButton ConvertXPButton;

		void Start()
		{
			Canvas myCanvas = this.GetComponent<Canvas>();
			// Lets this canvas draw by its own sort order instead of its parent's.
			myCanvas.overrideSorting = true;
		}

		public void Configure(EncounterCardController card, UnityAction<CardController> completionHandler)
		{
			this.EncounterCardView.Configure(card, true);
			this.ConvertXPButton.Configure(card, completionHandler);
		}
	}
}
