/*
 * Turns the game controller's consequence preview for the current challenge into two rich-text
 * labels made of sprite tags: a one-line total and a detailed breakdown. Boss challenges count
 * skulls with the Boss icon, while other challenges count time with the Time icon. Forest of
 * Shadows mode adds poison to both labels. The breakdown starts with the challenge-box totals and
 * then adds one line per adjustment entry, named after the effect or the card that owns it.
 */
using Handelabra.OneDeckDungeon.Engine.Controller;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.OneDeckDungeon.View
{
	public class ConsequencesPanel : MonoBehaviour
	{
		public TextMeshProUGUI ConsequencesLabel;
		public GameObject DetailPanel;
		public TextMeshProUGUI FullConsequencesLabel;

		public ConsequencesPanel()
		{

		}

		public void Configure(GameController gc)
		{
			ConsequencesPreview consequencePreview = gc.GetCurrentConsequences(true);

			bool isBoss = gc.IsCurrentChallengeBoss();

			// Chooses skulls in a boss fight and time otherwise; iconID keeps the icon in step
			// with that choice.
			int skulls = isBoss ? consequencePreview.TotalSkullsFromBoxesAndEffects : consequencePreview.TotalTimeFromBoxesAndEffects;
			string iconID = isBoss ? "Boss" : "Time";

			string consequencesText = $"{consequencePreview.TotalWoundsFromBoxesAndEffects}<sprite name=\"Health\"> {skulls}<sprite name=\"{iconID}\">";

			if (gc.IsForestOfShadowsMode)
			{
				consequencesText += $" {consequencePreview.TotalPoisonFromBoxesAndEffects}<sprite name=\"Poison\">";
			}

			ConsequencesLabel.text = consequencesText;

			StringBuilder fullText = new StringBuilder();

			int bossSkulls = isBoss ? consequencePreview.TotalSkullsFromChallengeBoxes : consequencePreview.TotalTimeFromChallengeBoxes;

			fullText.AppendFormat("Challenge Boxes: {0}<sprite name=\"Health\"> {1}<sprite name=\"{2}\">", consequencePreview.TotalWoundsFromChallengeBoxes, bossSkulls, iconID);

			if (gc.IsForestOfShadowsMode)
			{
				fullText.AppendFormat(" {0}<sprite name=\"Poison\">", consequencePreview.TotalPoisonFromChallengeBoxes);
			}

			foreach (ConsequencesAdjustmentEntry entry in consequencePreview.ConsequencesAdjustmentEntries)
			{
				fullText.AppendLine();
				string title = entry.SourceEffectController.Title;
				// Effects on a dungeon floor are labelled with the floor's dungeon card title, and
				// boss effects with the boss's title. Any other owner keeps the effect's own
				// title.
				if (entry.SourceEffectController.OwnerController is DungeonFloorController)
				{
					DungeonFloorController floor = entry.SourceEffectController.OwnerController as DungeonFloorController;
					title = floor.OwnerDungeonCardController.Title;
				}
				else if (entry.SourceEffectController.OwnerController is BossController)
				{
					BossController boss = entry.SourceEffectController.OwnerController as BossController;
					title = boss.Title;
				}
				fullText.AppendFormat("{0}: ", title);

				// Wounds
				if (entry.Wounds < 0)
				{
					// A negative amount shows as that many prevent icons. Wounds of -2 append two
					// PreventHealth sprites, +2 appends two Health sprites, and 0 appends nothing.
					AppendIcons(fullText, -entry.Wounds, "PreventHealth");
				}
				else if (entry.Wounds > 0)
				{
					AppendIcons(fullText, entry.Wounds, "Health");
				}
				// Time
				if (entry.Time < 0)
				{
					AppendIcons(fullText, -entry.Time, "PreventTime");
				}
				else if (entry.Time > 0)
				{
					AppendIcons(fullText, entry.Time, "Time");
				}
				// Boss
				if (entry.Skulls < 0)
				{
					AppendIcons(fullText, -entry.Skulls, "PreventBoss");
				}
				else if (entry.Skulls > 0)
				{
					AppendIcons(fullText, entry.Skulls, "Boss");
				}
				// Poison
				if (entry.Poison < 0)
				{
					AppendIcons(fullText, -entry.Poison, "PreventPoison");
				}
				else if (entry.Poison > 0)
				{
					AppendIcons(fullText, entry.Poison, "Poison");
				}
			}

			FullConsequencesLabel.text = fullText.ToString();
		}

		private void AppendIcons(StringBuilder sb, int number, string icon)
		{
			// Appends one sprite tag per unit, so a number of zero or less adds nothing.
			for (int i = 0; i < number; i++)
			{
				sb.AppendFormat("<sprite name=\"{0}\">", icon);
			}
		}
	}
}
