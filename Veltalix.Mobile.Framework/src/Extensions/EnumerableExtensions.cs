/*
 * Helpers that concatenate items into a string and fold a sequence with an explicit result for the
 * empty case.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Veltalix.Mobile.Framework.Extensions
{
    public static class EnumerableExtensions
    {
        public static string Join<T>(this IEnumerable<T> items)
        {
            if(items == null)
            {
                throw new ArgumentNullException("items");
            }

            // Items are joined with no separator, so [1, 2, 3] gives "123". An empty sequence
            // makes Aggregate throw InvalidOperationException, and a null item throws on ToString.
            return items.Select(x => x.ToString()).Aggregate(string.Concat);
        }

        public static T Aggregate<T>(this IEnumerable<T> items, Func<T, T, T> selector, Func<T> empty)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            if (empty == null)
            {
                throw new ArgumentNullException("empty");
            }

            // Any enumerates once and Aggregate again, so the source is read twice.
            return items.Any() ? items.Aggregate(selector) : empty.Invoke();
        }
    }
}
