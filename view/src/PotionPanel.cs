/*
 * Lists the active potions as SkillView entries under one parent, titled with the potion token
 * count. Configure rebuilds the list from scratch, and _potionViews tracks the created views for
 * later lookups, text refreshes and temporary disable and restore.
 */
using Handelabra.OneDeckDungeon.Engine.Controller;
using Handelabra.OneDeckDungeon.Engine.Model;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.OneDeckDungeon.View
{
	public class PotionPanel : MonoBehaviour
	{
		public TextMeshProUGUI TitleLabel;
		public RectTransform PotionsParent;
		public FullCardPanel FullCardPanel;
		public SkillView SkillViewPrefab;
		public ScrollRect ScrollView;

		/// <summary>
		/// Kept in step with the children of PotionsParent, and Clear empties both.
		/// </summary>
		protected List<SkillView> _potionViews = new List<SkillView>();

		public void Configure(GameController gc)
		{
			Clear();
			UpdateTokens(gc.NumberOfPotionTokens);

			// Each view is appended after the last, so reversing puts the last active potion
			// first.
			foreach (var potion in gc.ActivePotionControllers.Reverse())
			{
				AddPotionView(potion);
			}

			// A value of 1 is the top of a vertical scroll, so the list opens at its first entry.
			ScrollView.verticalNormalizedPosition = 1f;
		}

		public void UpdateTokens(int numberOfTokens)
		{
			TitleLabel.text = $"Potions: {numberOfTokens}";
		}

		public SkillView AddPotionView(PotionController potion)
		{
			var skillView = Instantiate(SkillViewPrefab, PotionsParent);
			skillView.gameObject.SetActive(true);
			skillView.Configure(potion, false);
			skillView.name = potion.Identifier;

			// this is necessary for potion discovery
			if (skillView.ShowFullCard != null)
			{
				// Links the view to the encounter card holding this potion so it can open that
				// full card; with no match the link stays unset.
				var card = potion.GameController.EncounterCardControllers.Where((e) => e.PotionController == potion).FirstOrDefault();
				if (card != null)
				{
					skillView.ShowFullCard.FullCardPanel = this.FullCardPanel;
					skillView.ShowFullCard.Card = card;
				}
			}

			_potionViews.Add(skillView);

			return skillView;
		}

		public void Clear()
		{
			PotionsParent.DestroyAllChildren();
			_potionViews.Clear();
		}

		public SkillView FindPotionView(PotionController potion)
		{
			return _potionViews.Where((v) => v.Controller == potion).FirstOrDefault();
		}

		public void RefreshPotionText()
		{
			foreach (var view in _potionViews)
			{
				view.RefreshText();
			}
		}

		public IEnumerable<SkillView> TemporarilyDisableAllPotionViews()
		{
			var result = new List<SkillView>();

			foreach (var view in _potionViews)
			{
				// Only views both highlighted and clickable are switched off and returned, so a
				// restore re-enables just those.
				if (view.HighlightImage.isActiveAndEnabled && view.Button.interactable)
				{
					result.Add(view);

					view.SetHighlighted(false);
					view.Button.interactable = false;
				}
			}

			return result;
		}

		public void RestorePotionViewsEnabled(IEnumerable<SkillView> views)
		{
			foreach (var view in views)
			{
				view.SetHighlighted(true);
				view.Button.interactable = true;
			}
		}
	}
}
