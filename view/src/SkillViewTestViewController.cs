/*
 * Fills a grid with SkillView copies so every kind of skill card can be checked side by side.
 * Start uses the two flags to pick one of four prefab and cell-size pairs, then calls Populate or
 * PopulateFeats, and each of those clears the grid first. Populate builds several short-lived Game
 * and GameController instances, each set up to expose a different group of controllers: deck
 * skills, potions, innate skills, talents and basic skills. A shared identifier set keeps deck
 * skills, potions and talents from showing twice, and every view is created through CreateView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Handelabra.OneDeckDungeon.Engine;
using Handelabra.OneDeckDungeon.Engine.Controller;
using Handelabra.OneDeckDungeon.Engine.Model;

namespace Handelabra.OneDeckDungeon.View
{
	public class SkillViewTestViewController : MonoBehaviour
	{
		public GridLayoutGroup Grid;

		public SkillView LargePrefab;
		public Vector2 LargeSize;

		public SkillView SmallPrefab;
		public Vector2 SmallSize;

		public SkillView LargeFeatPrefab;
		public Vector2 LargeFeatSize;

		public SkillView SmallFeatPrefab;
		public Vector2 SmallFeatSize;

		public bool ShowHeroicFeats;
		public bool ShowLargeSize;

		public DeckType DeckType;

		private void Start()
		{
			// Feats and ordinary skills use different prefabs, and the size flag only picks the
			// large or small variant of each.
			if (this.ShowHeroicFeats)
			{
				if (this.ShowLargeSize)
				{
					this.PopulateFeats(this.LargeFeatPrefab, this.LargeFeatSize);
				}
				else
				{
					this.PopulateFeats(this.SmallFeatPrefab, this.SmallFeatSize);
				}
			}
			else
			{
				if (this.ShowLargeSize)
				{
					this.Populate(this.LargePrefab, this.LargeSize);
				}
				else
				{
					this.Populate(this.SmallPrefab, this.SmallSize);
				}
			}
		}

		private void Update()
		{
		}

		private void Populate(SkillView prefab, Vector2 size)
		{
			// Clearing first lets Populate run again without stacking old views, and the cell size
			// has to match the chosen prefab.
			this.Grid.transform.DestroyAllChildren();
			this.Grid.cellSize = size;

			// A single Mage game built with only the inspector's DeckType supplies the skill and
			// encounter controllers shown first.
			var game = new Game("DragonsCave", new string[]{"Mage"}, "Healing", null, Difficulty.Normal, null, new DeckType[]{this.DeckType});
			var controller = new GameController(game);

			var shownIdentifiers = new HashSet<string>();
			// Sorting by Identifier keeps the order stable, and the set drops repeated cards so
			// each deck skill gets one view.
			foreach (var skillController in controller.SkillControllers.OrderBy(s => s.Identifier))
			{
				if (!shownIdentifiers.Contains(skillController.Identifier))
				{
					shownIdentifiers.Add(skillController.Identifier);
					var view = this.CreateView(prefab);
					view.Configure(skillController);
					view.name = skillController.Identifier;
				}
			}

			// Potions come from encounter rewards plus the starting potions, and any identifier
			// already shown as a skill or an earlier potion is skipped.
			foreach (var potion in controller.EncounterCardControllers.Where(e => e.HasPotionReward).Select(e => e.PotionController).Concat(controller.InitialPotionControllers).OrderBy(p => p.Identifier))
			{
				if (!shownIdentifiers.Contains(potion.Identifier))
				{
					shownIdentifiers.Add(potion.Identifier);
					var view = this.CreateView(prefab);
					view.Configure(potion);
					view.name = potion.Identifier;
				}
			}

			// Each canonical hero gets a new one-hero game to expose its innate skill, and these
			// views are added without checking the set.
			foreach (var heroIdentifier in Constants.CanonicalHeroIdentifiers)
			{
				game = new Game("DragonsCave", new string[]{heroIdentifier}, "Healing");
				controller = new GameController(game);

				var view = this.CreateView(prefab);
				var skillController = controller.HeroCardControllers.First().InnateSkillController;
				view.Configure(skillController);
				view.name = skillController.Identifier;

				shownIdentifiers.Add(skillController.Identifier);
			}

			// The same heroes again, each paired in a two-hero game with Archer, or with Mage when
			// the first hero is Archer, so the pair always differs; the first hero's innate skill
			// is shown with no duplicate check.
			foreach (var heroIdentifier in Constants.CanonicalHeroIdentifiers)
			{
				var identifier = "Archer";
				if (heroIdentifier == "Archer")
				{
					identifier = "Mage";
				}

				game = new Game("DragonsCave", new string[]{heroIdentifier, identifier}, "Healing");
				controller = new GameController(game);

				var view = this.CreateView(prefab);
				var skillController = controller.HeroCardControllers.First().InnateSkillController;
				view.Configure(skillController);
				view.name = skillController.Identifier;

				shownIdentifiers.Add(skillController.Identifier);
			}

			// One checklist is changed and reused throughout, and the dictionary passes it to
			// every Archer game below so each game reads its current state.
			var checklist = new Checklist("BaseGameChecklist");
			var checklistDictionary = new Dictionary<string, Checklist>{{"Archer", checklist}};
			var isFirst = true;
			foreach (var focus in checklist.Focuses)
			{
				foreach (var talent in focus.Talents)
				{
					// All unchecked boxes on every talent are checked green before any game reads
					// the checklist.
					checklist.CheckCheckboxes(talent, CheckboxColor.Green, talent.NumberOfUncheckedCheckboxes);
				}

				// The first focus has its talents checked, but no game is built for it.
				if (!isFirst)
				{
					checklist.SetChosenFocus(focus.Identifier);

					game = new Game("DragonsCave", new string[]{"Archer"}, "Healing", null, Difficulty.Normal, checklistDictionary);
					controller = new GameController(game);

					foreach (var talentSkillController in controller.HeroCardControllers.First().TalentSkillControllers)
					{
						if (!shownIdentifiers.Contains(talentSkillController.Identifier))
						{
							var view = this.CreateView(prefab);
							view.Configure(talentSkillController);
							view.name = talentSkillController.Identifier;

							shownIdentifiers.Add(talentSkillController.Identifier);
						}
					}
				}

				isFirst = false;
			}

			// Each basic skill definition is chosen in turn and read by a new Archer game, and all
			// of them are shown without a duplicate check.
			foreach (var basicSkillDefinition in checklist.BasicSkillCardDefinitions)
			{
				checklist.SetChosenBasicSkill(basicSkillDefinition.Identifier);

				game = new Game("DragonsCave", new string[]{"Archer"}, "Healing", null, Difficulty.Normal, checklistDictionary);
				controller = new GameController(game);

				var view = this.CreateView(prefab);
				var skillController = controller.HeroCardControllers.First().BasicSkillController;
				view.Configure(skillController);
				view.name = skillController.Identifier;

				shownIdentifiers.Add(skillController.Identifier);
			}
		}

		/// <summary>
		/// One single-hero game per canonical hero supplies that hero's heroic feat, and no
		/// identifier set is used here.
		/// </summary>
		private void PopulateFeats(SkillView prefab, Vector2 size)
		{
			this.Grid.transform.DestroyAllChildren();
			this.Grid.cellSize = size;

			foreach (var heroIdentifier in Constants.CanonicalHeroIdentifiers)
			{
				var game = new Game("DragonsCave", new string[]{heroIdentifier}, "Healing");
				var controller = new GameController(game);

				var view = this.CreateView(prefab);
				var feat = controller.HeroCardControllers.First().HeroicFeatController;
				view.Configure(feat);
				view.name = feat.Identifier;
			}
		}

		/// <summary>
		/// The copy is parented to the grid so the GridLayoutGroup places it, and SetActive(true)
		/// makes it visible even when the prefab is saved inactive.
		/// </summary>
		private SkillView CreateView(SkillView prefab)
		{
			var skillView = GameObject.Instantiate(prefab, this.Grid.transform);
			skillView.gameObject.SetActive(true);
			return skillView;
		}
	}
}
