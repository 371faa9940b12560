/*
 * Editor-created asset that keeps named colors in an ordered, inspector-editable string-to-color
 * dictionary.
 */
using UnityEngine;

namespace Handelabra.OneDeckDungeon.View
{
    [CreateAssetMenu]
    public class ColorLibrary : ScriptableObject
    {
        public OrderedDictionary_string_Color colors;
    }
}
