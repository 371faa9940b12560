/*
 * Picks a pair of rolled, non-heroic dice of one type from the heroes of the observed dice boxes
 * and hands them to a callback set by Configure. Convert does nothing until Configure has run.
 * After CancelActivation clears the callback, later Convert calls find the pair but pass it
 * nowhere.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Controller;
using Handelabra.OneDeckDungeon.Engine.Model;
using UnityEngine;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// Turns two rolled dice of one type from an observed dice box into a heroic die; the two
    /// lowest such dice are taken.
    /// </summary>
    public class HeroicDieConverter : MonoBehaviour
    {
        /// <summary>
        /// Set by Configure and cleared by CancelActivation; Convert only acts while it is
        /// non-null.
        /// </summary>
        private Action<IEnumerable<Die>> _convert;
        private List<DiceBox> _observedDiceBoxes = new List<DiceBox>();

        public void Configure(ConvertDiceToHeroicDieActivation activation, Action<IEnumerable<Die>> convert)
        {
            _convert = convert;
        }

        public void ObserveDiceBoxes(IEnumerable<DiceBox> boxes) => _observedDiceBoxes.AddRange(boxes);
        /// <summary>
        /// RemoveAll drops every copy of a matching box, so a box added twice goes in one call.
        /// </summary>
        public void StopObservingDiceBoxes(IEnumerable<DiceBox> boxes) => _observedDiceBoxes.RemoveAll(b => boxes.Contains(b));

        public void Convert()
        {
            // Dice are grouped within each box, so two dice of one type only pair up when one
            // hero's pool holds both. The first type with two or more dice wins; for example,
            // values 5, 2 and 4 of one type give the pair 2 and 4.
            var pair = _observedDiceBoxes.SelectMany(b => b.Hero.DicePool.Dice.Where(d => d.HasCurrentValue && !d.IsHeroic()).GroupBy(d => d.DieType))
                .FirstOrDefault(g => g.Count() > 1)?.OrderBy(d => d.CurrentValue).Take(2).ToList();
            // With no type rolled twice, FirstOrDefault yields null and the callback is not
            // called.
            if (pair != null)
            {
                _convert?.Invoke(pair);
            }
        }

        public void CancelActivation()
        {
            _convert = null;
        }
    }
}
