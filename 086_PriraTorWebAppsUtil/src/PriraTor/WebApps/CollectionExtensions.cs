/*
 * Bulk add and remove helpers for any ICollection; a null or empty source is a no-op, but a null
 * destination is rejected.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.WebApps
{
    public static class CollectionExtensions
    {
        public static void AddRange<T>(this ICollection<T> destination, IEnumerable<T> source)
        {
            if (destination == null)
            {
                throw new ArgumentNullException("destination");
            }

            if (!source.HasValues())
            {
                return;
            }

            foreach (T item in source)
            {
                destination.Add(item);
            }
        }

        public static void RemoveRange<T>(this ICollection<T> destination, IEnumerable<T> source)
        {
            if (destination == null)
            {
                throw new ArgumentNullException("destination");
            }

            if (!source.HasValues())
            {
                return;
            }

            foreach (T item in source)
            {
                // Remove drops one equal element per source item and ignores items that are
                // absent; because HasValues already started the source, it is enumerated twice.
                destination.Remove(item);
            }
        }
    }
}
