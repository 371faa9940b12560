using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Controller;
using TMPro;
using UnityEngine;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// Warns when a hero is at the item limit of the level, so an item taken replaces one.
    /// </summary>
    public class LootItemWarning : MonoBehaviour
    {
        public TextMeshProUGUI Label;

        public void Configure(GameController gc)
        {
            var full = gc.HeroCardControllers.Where(h => h.NumberOfItems >= gc.CurrentLevelController.MaximumNumberOfItems).Select(h => h.Title).ToList();
            gameObject.SetActive(full.Any());
            Label.text = string.Join(" and ", full) + " at the item limit.";
        }
    }
}
