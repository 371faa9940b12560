/*
 * Helpers for the view: clearing a transform's children, joining nested collections, and replacing
 * one list item.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Handelabra.OneDeckDungeon.View
{
    public static class ViewExtensions
    {
        public static void DestroyAllChildren(this Transform transform)
        {
            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                Object.Destroy(transform.GetChild(i).gameObject);
            }
        }

        /// <summary>
        /// Non-string enumerables are joined recursively with the same separator. For example,
        /// {{1,2},3} with "," gives "1,2,3", and null items join as empty.
        /// </summary>
        public static string ToRecursiveString<T>(this IEnumerable<T> items, string separator)
            => string.Join(separator, items.Select(i => i is System.Collections.IEnumerable e && !(i is string)
                ? e.Cast<object>().ToRecursiveString(separator)
                : i?.ToString()));

        /// <summary>
        /// Only the first equal item is replaced, and a missing item leaves the list unchanged.
        /// </summary>
        public static void Replace<T>(this List<T> list, T oldItem, T newItem)
        {
            int index = list.IndexOf(oldItem);
            if (index >= 0)
            {
                list[index] = newItem;
            }
        }
    }
}
