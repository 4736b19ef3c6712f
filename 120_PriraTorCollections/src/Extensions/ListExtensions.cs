using System.Collections.Generic;

namespace PriraTor.Collections.Extensions
{
    public static class ListExtensions
    {
        /// <summary>
        /// Returns the same collection if it's not null, otherwise returns an empty collection.
        /// </summary>
        public static List<T> NonNull<T>(this List<T> list)
        {
            // A new list is allocated for null, so adding to the returned list never affects the
            // caller's null reference.
            return list ?? new List<T>();
        }

        /// <summary>
        /// Returns the same collection if it's not null, otherwise returns an empty collection.
        /// </summary>
        public static IList<T> NonNull<T>(this IList<T> collection)
        {
            // The empty replacement is a fresh mutable List, not a read-only or shared instance.
            return collection ?? new List<T>();
        }
    }
}
