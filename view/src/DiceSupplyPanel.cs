/*
 * Shows how many strength, agility, magic and heroic dice a location holds, recounting each type
 * from the location every time Configure is called.
 */
using Handelabra.OneDeckDungeon.Engine.Controller;
using System.Linq;
using TMPro;
using UnityEngine;

namespace Handelabra.OneDeckDungeon.View
{
	public class DiceSupplyPanel : MonoBehaviour
	{
		public TextMeshProUGUI StrengthLabel;
		public TextMeshProUGUI AgilityLabel;
		public TextMeshProUGUI MagicLabel;
		public TextMeshProUGUI HeroicLabel;

		public void Configure(LocationController location)
		{
			StrengthLabel.text = location.FindStrengthDice().Count().ToString();
			AgilityLabel.text = location.FindAgilityDice().Count().ToString();
			MagicLabel.text = location.FindMagicDice().Count().ToString();
			HeroicLabel.text = location.FindHeroicDice().Count().ToString();
		}
	}
}
