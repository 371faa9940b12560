/*
 * Shows one focus from a hero's checklist as a titled panel of talent views and lets the player
 * choose it. It subscribes to the checklist controller's focus-chosen event, so its background
 * switches between the chosen and normal colours whenever any focus is picked. It unsubscribes
 * when destroyed.
 */
using Handelabra.OneDeckDungeon.Engine;
using Handelabra.OneDeckDungeon.Engine.Controller;
using Handelabra.OneDeckDungeon.Engine.Model;
using Handelabra.OneDeckDungeon.View;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.OneDeckDungeon.View
{
	public class FocusView : MonoBehaviour
	{
		public TextMeshProUGUI TitleLabel;
		public TalentView TalentViewPrefab;
		public GameObject TalentParent;
		public Color ChosenColor;
		public Color NormalColor;
		public Button ChooseFocusButton;
		public Image BackgroundImage;
		public GameObject TalentSeparatorPrefab;

		[NonSerialized]
		private ChecklistController _controller;
		[NonSerialized]
		private Focus _focus;

		private void OnDestroy()
		{
			if (_controller != null)
			{
				_controller.OnFocusChosenInvoker -= HandleFocusChosen;
			}
		}

		public void Configure(ChecklistController controller, Focus focus)
		{
			_controller = controller;
			_focus = focus;

			_controller.OnFocusChosenInvoker += HandleFocusChosen;

			TitleLabel.text = focus.Title;

			// Highlighting needs a hero identifier, so a checklist without one shows every focus
			// in the normal colour.
			BackgroundImage.color = (_controller.HeroIdentifier != null && focus == _controller.Checklist.ChosenFocus) ? ChosenColor : NormalColor;

			// Separators go only between talents, so three talents get two separators.
			bool first = true;
			foreach (Talent talent in focus.Talents)
			{
				if (!first)
				{
					GameObject instantiatedSeparator = Instantiate(TalentSeparatorPrefab, TalentParent.transform);
					instantiatedSeparator.SetActive(true);
				}
				first = false;
				TalentView instantiatedTalentView = Instantiate(TalentViewPrefab, TalentParent.transform);
				instantiatedTalentView.gameObject.SetActive(true);
				instantiatedTalentView.Configure(controller, talent);
			}

			// Choosing is allowed only outside a running game, with a hero set, for a non-basic
			// focus that has at least one earned talent.
			ChooseFocusButton.interactable = _controller.Game == null && _controller.HeroIdentifier != null && !focus.IsBasic && focus.NumberOfEarnedTalents > 0;
		}

		public void FocusButtonClicked()
		{
			_controller.ChooseFocus(_focus);
		}

		private void HandleFocusChosen(ChecklistController controller, Focus focus)
		{
			BackgroundImage.color = focus == _focus ? ChosenColor : NormalColor;
		}
	}
}
