/*
 * Small LINQ-style helpers: wrapping one item as a sequence, running an action over a snapshot of
 * a sequence, comparing two sequences as sets, testing nullable values, and finding an element's
 * position.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra
{
    public static class EnumerableExtensions
    {
        public static IEnumerable<T> ToEnumerable<T>(this T item)
        {
            yield return item;
        }

        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            // The source is copied to a list first, so the action may change the underlying
            // collection without breaking the loop.
            foreach (T item in source.ToList())
            {
                action(item);
            }
        }

        /// <summary>
        /// True when both hold the same elements, in any order.
        /// </summary>
        public static bool ContainsOnly<T>(this IEnumerable<T> source, IEnumerable<T> other) => source.ToHashSet().SetEquals(other);

        public static bool HasValueWhere<T>(this T? value, Func<T, bool> criteria) where T : struct => value.HasValue && criteria(value.Value);
        public static bool HasValueGreaterThan(this int? value, int other) => value.HasValue && value.Value > other;
        public static bool HasValueEqualTo(this int? value, int other) => value.HasValue && value.Value == other;

        /// <summary>
        /// The position of the item, or -1 when it is not there.
        /// </summary>
        public static int IndexOf<T>(this IEnumerable<T> source, T item)
        {
            // Pairs each element with its index and takes the first match by Equals: finding b in
            // a, b, b gives 1, and with no match DefaultIfEmpty supplies -1.
            return source.Select((element, index) => (element, index)).Where(e => Equals(e.element, item)).Select(e => e.index).DefaultIfEmpty(-1).First();
        }
    }
}
