/*
 * Shows one challenge box and lets the player fill it with dice or select it. Configure binds the
 * box controller and refreshes its label, and ConfigureWithActivation also stores the activation
 * and the callbacks that PlaceDie and RemoveDie use. The dice boxes to draw from are added and
 * removed through the observe methods. The view never moves dice itself: it reports the chosen die
 * through a callback, and UpdatePlacedDiceLocations then moves the die views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Controller;
using Handelabra.OneDeckDungeon.Engine.Model;
using TMPro;
using UnityEngine;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// A challenge box: its die type, value and consequences, and the dice placed in it. While its
    /// activation is shown, a die from the observed dice boxes can be placed in it or taken back.
    /// </summary>
    public class ChallengeBoxView : MonoBehaviour
    {
        public TextMeshProUGUI Label;
        public float PlacedDieScale = 0.8f;

        private Action<Die> _diePlaced;
        private Action<Die> _dieRemoved;
        private Action _selected;
        private ChallengeBoxActivation _activation;
        private List<DiceBox> _observedDiceBoxes = new List<DiceBox>();

        public ChallengeBoxController Box { get; private set; }

        public void Configure(ChallengeBoxController box)
        {
            Box = box;
            UpdateNumberLabel();
        }

        public void ConfigureWithActivation(ChallengeBoxActivation activation, Action<Die> diePlaced, Action<Die> dieRemoved)
        {
            Configure(activation.ChallengeBoxController);
            _activation = activation;
            _diePlaced = diePlaced;
            _dieRemoved = dieRemoved;
        }

        public void ConfigureWithSelection(Action selected)
        {
            _selected = selected;
        }

        public void ObserveDiceBoxes(IEnumerable<DiceBox> boxes) => _observedDiceBoxes.AddRange(boxes);
        /// <summary>
        /// Removes each observed box that equals any of the given boxes, so a box added twice goes
        /// out in one call.
        /// </summary>
        public void StopObservingDiceBoxes(IEnumerable<DiceBox> boxes) => _observedDiceBoxes.RemoveAll(b => boxes.Contains(b));

        /// <summary>
        /// Places the lowest die of the observed dice boxes that fits this box.
        /// </summary>
        public void PlaceDie()
        {
            GameController gc = Box.GameController;
            // Among dice that fit, values 5, 2 and 4 yield the 2. Ties keep pool order because
            // OrderBy is stable. With none fitting, no callback runs.
            Die die = _observedDiceBoxes.SelectMany(b => b.Hero.DicePool.Dice).Where(d => gc.CanDieBePlacedInChallengeBox(d, Box)).OrderBy(d => d.CurrentValue).FirstOrDefault();
            if (die != null)
            {
                _diePlaced?.Invoke(die);
            }
        }

        /// <summary>
        /// Takes back the last die that the activation placed in this box.
        /// </summary>
        public void RemoveDie()
        {
            // With no activation nothing matches, so nothing is taken back. The search runs from
            // the end of the box's dice.
            Die die = Box.Dice.LastOrDefault(d => _activation != null && _activation.CanDieBeRemoved(d));
            if (die != null)
            {
                _dieRemoved?.Invoke(die);
            }
        }

        public void Select()
        {
            // The callback is cleared before it runs, so one ConfigureWithSelection yields at most
            // one call, even if the callback calls Select again.
            var selected = _selected;
            _selected = null;
            selected?.Invoke();
        }

        /// <summary>
        /// Dice are spaced 40 units apart by their order in the box: the third die, at index 2,
        /// sits at x = 80.
        /// </summary>
        public Vector3 GetPlacedDieLocation(Die die, DiceBox box) => new Vector3(Box.Dice.IndexOf(die) * 40, 0, 0);

        public void UpdateNumberLabel()
        {
            string kind = (Box.IsMultiBox ? " multi" : "") + (Box.IsArmor ? " armor" : "");
            // A covered multi armor box holding a 3 and a 5 reads as its die type and value, then
            // " multi armor [3 5] covered".
            Label.text = $"{Box.DieType} {Box.BoxValue}{kind} [{string.Join(" ", Box.Dice.Select(d => d.CurrentValue))}]{(Box.IsFullyCovered ? " covered" : "")}";
        }

        public void UpdatePlacedDiceLocations(IDictionary<HeroCardController, DiceBox> boxes)
        {
            foreach (DiceBox box in boxes.Values)
            {
                // Each die of this box is looked up in every dice box; only a box that holds a
                // view of it moves that view.
                foreach (Die die in Box.Dice)
                {
                    DiceMaster.Dice view = box.FindDie(die);
                    if (view != null)
                    {
                        view.transform.localPosition = GetPlacedDieLocation(die, box);
                    }
                }
            }
        }
    }
}
