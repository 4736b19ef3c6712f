/*
 * Adds a lazy LINQ-style filter that drops null elements from any sequence.
 */
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.WebApps.Util.Enumerable
{
    public static class FilterExtensions
    {
        public static IEnumerable<T> NonNull<T>(this IEnumerable<T> collection) => collection.Where(v => null != v);
    }
}
