/*
 * Keeps the dice offered for a choice, each with its click callback, and the set of picked dice.
 * The label is rewritten after each change and lists each offered die with its index. ClickDie
 * calls the callback of the die at that index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.OneDeckDungeon.Engine.Model;
using TMPro;
using UnityEngine;

namespace Handelabra.OneDeckDungeon.View
{
    /// <summary>
    /// Lists the dice that can be clicked for a choice, the picked ones marked; a die is clicked by
    /// its place in the list.
    /// </summary>
    public class DiceUIPanel : MonoBehaviour
    {
        public TextMeshProUGUI Label;

        private Dictionary<Die, Action<Die>> _highlighted = new Dictionary<Die, Action<Die>>();
        private HashSet<Die> _picked = new HashSet<Die>();

        public void HighlightDie(Die die, bool highlighted, Action<Die> onClicked = null)
        {
            if (highlighted)
            {
                // Highlighting a die again replaces its callback; a null callback makes clicks on
                // it do nothing.
                _highlighted[die] = onClicked;
            }
            else
            {
                _highlighted.Remove(die);
                // A die that is no longer offered is unpicked as well.
                _picked.Remove(die);
            }
            RefreshLabel();
        }

        public void SetPicked(Die die, bool picked)
        {
            if (picked)
            {
                // A die can be picked without being offered, but the label shows only offered
                // dice.
                _picked.Add(die);
            }
            else
            {
                _picked.Remove(die);
            }
            RefreshLabel();
        }

        private void RefreshLabel()
        {
            // The index follows the dictionary's enumeration order, the same order ClickDie counts
            // in.
            Label.text = string.Join(", ", _highlighted.Keys.Select((d, i) => $"{i}: {d}{(_picked.Contains(d) ? " (picked)" : "")}"));
        }

        public void ClickDie(int index)
        {
            // An index out of range gives a default pair whose Value is null, so nothing is
            // invoked.
            var highlighted = _highlighted.ElementAtOrDefault(index);
            highlighted.Value?.Invoke(highlighted.Key);
        }
    }
}
