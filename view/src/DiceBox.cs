/*
 * Holds the die views of one hero in two lists, ready to roll and in the pool. SpawnDieAt ties
 * each new view to an engine die through its GameDie component, which FindDie compares against.
 * SpawnDieAt adds the view to neither list, so FindDie finds it only after the caller puts it in
 * one. The label is rebuilt from the hero's dice pool only on Configure or Refresh.
 */
using System.Collections.Generic;
using System.Linq;
using DiceMaster;
using Handelabra.OneDeckDungeon.Engine;
using Handelabra.OneDeckDungeon.Engine.Controller;
using Handelabra.OneDeckDungeon.Engine.Model;
using TMPro;
using UnityEngine;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// A hero's dice: those waiting to be rolled and those rolled in the pool, each shown by a die
    /// view.
    /// </summary>
    public class DiceBox : MonoBehaviour
    {
        public Dice DiePrefab;
        public TextMeshProUGUI Label;
        public float DieScale = 1f;
        public List<Dice> ReadyToRollDice = new List<Dice>();
        public List<Dice> PoolDice = new List<Dice>();

        public HeroCardController Hero { get; private set; }

        public void Configure(HeroCardController hero)
        {
            Hero = hero;
            // The object is named after the hero, e.g. "Warrior Dice", which the screen listing
            // shows.
            name = hero.Identifier + " Dice";
            Refresh();
        }

        public void Refresh()
        {
            // Each die is written as its type followed by its value, or by "unrolled" when it has
            // no current value.
            Label.text = $"{Hero.Title}: {string.Join(" ", Hero.DicePool.Dice.Select(d => d.HasCurrentValue ? $"{d.DieType} {d.CurrentValue}" : $"{d.DieType} unrolled"))}";
        }

        public Dice FindDie(Die die) => ReadyToRollDice.Concat(PoolDice).FirstOrDefault(v => v.GetComponent<GameDie>().Die == die);

        public Dice SpawnDieAt(Die die, RectTransform origin)
        {
            Dice view = Instantiate(DiePrefab, transform);
            view.gameObject.SetActive(true);
            view.name = die.DieType + "Die";
            view.GetComponent<GameDie>().Die = die;
            // A null origin puts the die at the world origin.
            view.transform.position = origin != null ? origin.position : Vector3.zero;
            return view;
        }

        /// <summary>
        /// x is 40 per pool die plus reserved slot: 2 pool dice and 1 reserved give x = 120; the
        /// die type is not used.
        /// </summary>
        public Vector3 GetNextPoolPosition(DieType type, IEnumerable<Vector3> reserved) => new Vector3((PoolDice.Count + reserved.Count()) * 40, 0, 0);
        public Vector3 GetDieLocalPosition(RectTransform target) => target.position - transform.position;

        public void RemoveDie(Dice dieView)
        {
            // The view is taken out of both lists, since it can be in either, before it is
            // destroyed.
            ReadyToRollDice.Remove(dieView);
            PoolDice.Remove(dieView);
            Destroy(dieView.gameObject);
        }
    }
}
