/*
 * Splits a sequence lazily into consecutive pages of at most size items, e.g. 10 items with size 4
 * give pages of 4, 4 and 2; a size of zero or less yields no pages.
 */
using System.Collections.Generic;
using System.Linq;

namespace Veltalix.Mobile.TalviDor.ViewModels.Extensions
{
    public static class EnnumerableExtensions
    {
        public static IEnumerable<IEnumerable<T>> Split<T>(this IEnumerable<T> items, int size)
        {
            int next = 0;

            var query = items.Skip(next).Take(size);

            while (query.Any())
            {
                yield return query;
                next += size;
                query = items.Skip(next).Take(size);
            }
        }
    }
}
