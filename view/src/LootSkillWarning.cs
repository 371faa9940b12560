using System;
using UnityEngine;
using TMPro;
using System.Collections.Generic;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Model;
using Handelabra.OneDeckDungeon.Engine.Controller;

namespace Handelabra.OneDeckDungeon.View
{
	/// <summary>
	/// Shows why a skill or potion reward may be wasted; hides itself when there is nothing to warn
	/// about.
	/// </summary>
	public class LootSkillWarning : MonoBehaviour
	{
		public TextMeshProUGUI Label;

		public void Configure(EncounterCardController card)
		{
			var gc = card.GameController;
			if (card.HasSkillReward)
			{
				var warnings = new List<string>();

				// HAS SKILL LIMIT AND NOT UPGRADE
				var badHeroes = gc.HeroCardControllers.Where((h) => gc.HasMaximumNumberOfSkills(h));
				var numberOfBadHeroes = badHeroes.Count();
				if (numberOfBadHeroes > 0)
				{
					// Exactly two limited heroes gets the combined message; any other positive
					// count names only the first.
					if (numberOfBadHeroes == 2)
					{
						// both heroes out of slots
						warnings.Add("Both heroes are at their skill limit.");
					}
					else
					{
						// only one out of slots
						var heroName = badHeroes.First().Title;
						warnings.Add($"{heroName} is at their skill limit.");
					}
				}

				// HERO ALREADY HAS SKILL
				var badSkillHeroes = gc.HeroCardControllers.Where((h) => gc.DoesHeroHaveSkill(h, card.SkillController.Identifier));
				foreach (var h in badSkillHeroes)
				{
					warnings.Add($"{h.Title} already knows this skill.");
				}

				// HERO CANNOT USE SKILL
				EffectController effect = null;
				// This holds heroes who can never use the skill; the shared
				// effect ref is overwritten per hero and not read here.
				var heroesWhoCannotUseSkill = gc.HeroCardControllers.Where((h) => !gc.CanHeroEverUseSkill(h, card.SkillController, ref effect));
				// make sure we're not duplicating heroes already in the bad skill list above
				foreach (var h in heroesWhoCannotUseSkill)
				{
					// A hero who already knows the skill gets only that warning, not a second one.
					if (!badSkillHeroes.Contains(h))
					{
						warnings.Add($" {h.Title} cannot use this skill.");
					}
				}

				// Visibility is set before the text, so an empty list hides the label even though
				// its text is still assigned.
				gameObject.SetActive(warnings.Count > 0);
				Label.text = warnings.ToRecursiveString(" ");
			}
			else if (card.HasPotionReward)
			{
				// HAS POTION + SHOW IF ALREADY IDENTIFIED
				var potion = card.PotionController;
				var alreadyIdentified = gc.IsPotionIdentified(potion.Identifier);
				// Shown only when identified; the text is set either way.
				gameObject.SetActive(alreadyIdentified);

				Label.text = "This potion has already been identified.";
			}
		}
	}
}
