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

        /// <summary>
        /// The position of the item, or -1 when it is not there.
        /// </summary>
        public static int IndexOf<T>(this IEnumerable<T> source, T item)
        {
            return source.Select((element, index) => (element, index)).Where(e => Equals(e.element, item)).Select(e => e.index).DefaultIfEmpty(-1).First();
        }
    }
}
