/*
 * Shows an encounter card's experience points as lit indicators and wires a button to hand the
 * card to a completion handler. With no handler, the button and its arrow are disabled.
 */
using Handelabra.OneDeckDungeon.Engine.Controller;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Handelabra.OneDeckDungeon.View
{
	public class ConvertXPButton : MonoBehaviour
	{
		public GameObject[] ExperienceIndicators;
		public Button Button;
		public GameObject ArrowImage;

		public void Configure(EncounterCardController card, UnityAction<CardController> completionHandler)
		{
			if (this.ExperienceIndicators != null)
			{
				for (int i = 0; i < this.ExperienceIndicators.Length; i++)
				{
					// Indicator i is lit while XP exceeds i, so 2 XP with three indicators lights
					// the first two.
					this.ExperienceIndicators[i].SetActive(card.ExperiencePoints > i);
				}
			}

			// Clearing listeners first keeps a reconfigured button from calling earlier handlers.
			Button.onClick.RemoveAllListeners();

			if (completionHandler != null)
			{
				Button.onClick.AddListener(() =>
				{
					completionHandler(card);
				});
			}
			else
			{
				Button.interactable = false;
				ArrowImage.SetActive(false);
			}
		}
	}
}
