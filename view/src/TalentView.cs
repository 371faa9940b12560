/*
 * Shows one checklist talent: its rich-text label, one checkbox view per checkbox and a button to
 * mark a checkbox. An earned basic-skill talent outside a game also gets a basic skill picker. It
 * listens to the checklist controller's checkbox-changed event, and to basic-skill-chosen only for
 * basic-skill talents, refreshing its display on each. OnDestroy removes exactly those handlers.
 */
using Handelabra.OneDeckDungeon.Engine;
using Handelabra.OneDeckDungeon.Engine.Controller;
using Handelabra.OneDeckDungeon.Engine.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.OneDeckDungeon.View
{
	public class TalentView : MonoBehaviour
	{
		public CheckboxView CheckboxViewPrefab;
		public GameObject CheckboxParent;
		public TextMeshProUGUI Label;
		public Button MarkCheckboxButton;
		public Color EarnedColor;
		public Color UnearnedColor;
		public SkillView BasicSkillView;

		[NonSerialized]
		private ChecklistController _controller;
		[NonSerialized]
		private Talent _talent;
		/// <summary>
		/// Maps each model checkbox to its view so change events can update just the matching
		/// toggle.
		/// </summary>
		[NonSerialized]
		private Dictionary<Checkbox, CheckboxView> _checkboxViews;

		private void OnDestroy()
		{
			if (_controller != null)
			{
				_controller.OnCheckboxChangedInvoker -= HandleCheckboxChanged;
				if (_talent.TalentType == TalentType.BasicSkill)
				{
					_controller.OnBasicSkillChosenInvoker -= HandleBasicSkillChosen;
				}
			}
		}

		public void Configure(ChecklistController controller, Talent talent)
		{
			_controller = controller;
			_talent = talent;

			controller.OnCheckboxChangedInvoker += HandleCheckboxChanged;
			if (_talent.TalentType == TalentType.BasicSkill)
			{
				_controller.OnBasicSkillChosenInvoker += HandleBasicSkillChosen;
			}

			string encounterTypePrefix = string.Empty;

			// The prefix names where the skill applies. Boss-only skills get {Boss}; otherwise
			// each encounter type is wrapped in braces with no gap, so two types give {A}{B}
			// followed by one space.
			if (talent.HasSkill)
			{
				if (talent.SkillDefinition.IsUsableInBossFightOnly)
				{
					encounterTypePrefix = "{Boss} ";
				}
				else if (talent.SkillDefinition.EncounterTypes.Count() > 0)
				{
					foreach (EncounterType type in talent.SkillDefinition.EncounterTypes)
					{
						encounterTypePrefix += $"{{{type}}}";
					}
					encounterTypePrefix += " ";
				}
			}

			string body = $"{encounterTypePrefix}<b>{talent.Title}:</b> {talent.Body}";

			Label.text = TextHelper.ReplaceTemplates(body);

			_checkboxViews = new Dictionary<Checkbox, CheckboxView>();

			foreach (var checkbox in talent.Checkboxes)
			{
				CheckboxView instantiated = Instantiate(CheckboxViewPrefab, CheckboxParent.transform);
				instantiated.gameObject.SetActive(true);
				instantiated.Configure(checkbox);
				_checkboxViews[checkbox] = instantiated;
			}

			UpdateDisplay();
		}

		public void MarkCheckbox()
		{
			_controller.MarkCheckbox(_talent, true);
			if (_controller.Checklist.IsComplete)
			{
				// After a mark completes the whole checklist, the hero is checked for completed
				// core-game checklists.
				ODDSocialHelper.CheckForCoreGameCompletedChecklists(_controller.HeroIdentifier);
			}
		}

		public void ToggleBasicSkill()
		{
			_controller.ToggleChosenBasicSkill();
		}

		private void UpdateDisplay()
		{
			MarkCheckboxButton.interactable = _controller.CanMarkCheckbox(_talent);
			Label.color = _talent.IsEarned ? EarnedColor : UnearnedColor;

			// In this case the label is replaced by a selection prompt, and the picker shows the
			// basic skill.
			if (_talent.TalentType == TalentType.BasicSkill && _talent.IsEarned && _controller.Game == null && _controller.HeroIdentifier != null)
			{
				BasicSkillView.gameObject.SetActive(true);
				Label.text = "<b>Select a Basic Skill:</b>";
				DisplayChosenBasicSkill();
			}
			else
			{
				BasicSkillView.gameObject.SetActive(false);
			}
		}

		private void DisplayChosenBasicSkill()
		{
			Dictionary<string, Checklist> checklists = new Dictionary<string, Checklist>();
			checklists["Mage"] = _controller.Checklist;
			// A throwaway game is built with a single hero keyed Mage and the current checklist
			// passed in. It exists only to obtain the first hero's basic SkillController for the
			// picker.
			Game game = new Game("DragonsCave", new[] { "Mage" }, "Healing", checklistsByHero: checklists);
			GameController gc = new GameController(game);
			SkillController basicSkillController = gc.HeroCardControllers.First().BasicSkillController;
			Debug.Log("Showing basic skill: " + basicSkillController);

			BasicSkillView.Configure(basicSkillController, false);
		}

		private void HandleCheckboxChanged(ChecklistController controller, Checkbox checkbox)
		{
			// Events for checkboxes of other talents skip the toggle update but still refresh this
			// view's display.
			if (_checkboxViews.ContainsKey(checkbox))
			{
				_checkboxViews[checkbox].Toggle.isOn = checkbox.IsChecked;
			}
			UpdateDisplay();
		}

		private void HandleBasicSkillChosen(ChecklistController controller, BasicSkillCardDefinition basicSkill)
		{
			UpdateDisplay();

			// Hiding first and showing again only for a non-null skill leaves the picker collapsed
			// when the choice is cleared.
			BasicSkillView.HideFullSize();

			if (basicSkill != null)
			{
				BasicSkillView.ShowFullSize();
			}
		}
	}
}
