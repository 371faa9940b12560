/*
 * Closed generic subclasses of the ordered string-to-color dictionary and its editable entry,
 * which give Unity concrete types to serialize, linked to the editor through the attribute.
 */
using Rotorz.Extras.Collections;
using System;
using UnityEngine;

namespace Handelabra.OneDeckDungeon.View
{
    [Serializable]
    [EditableEntry(typeof(EditableOrderedDictionary_string_Color))]
    public sealed class OrderedDictionary_string_Color
        : OrderedDictionary<string, Color>
    { }

    public sealed class EditableOrderedDictionary_string_Color
        : EditableEntry<OrderedDictionary_string_Color>
    { }
}
