using System;

namespace PriraTor.Collections.Extensions
{
    public static class ArrayExtensions
    {
        /// <summary>
        /// Returns the same collection if it's not null, otherwise returns an empty collection.
        /// </summary>
        public static T[] NonNull<T>(this T[] collection)
        {
            // Array.Empty returns a shared zero-length instance, so no allocation happens per
            // call.
            return collection ?? Array.Empty<T>();
        }
    }
}
