/*
 * Adds a TryGet-style check to nullable value types, so the presence test and the unwrapped value
 * come from a single call.
 */
using System;

namespace PriraTor.WebApps.Util
{
    /// <summary>
    /// This class defines extensions to Nullable&lt;T&gt;
    /// </summary>
    public static class NullableExtensions
    {
        /// <summary>
        /// Extends the <see cref="Nullable{T}"/> by introducing HasValue with out parameters.
        /// </summary>
        /// <typeparam name="T">
        /// The type to be used as nullable
        /// </typeparam>
        /// <param name="nullable">
        /// The nullable.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// True if the nullable's value is not null.
        /// </returns>
        public static bool HasValue<T>(this T? nullable, out T value) where T : struct
        {
            // With no value, value receives default(T), for example 0 for an empty int?, so the
            // out parameter is always assigned.
            value = nullable.GetValueOrDefault();
            return nullable.HasValue;
        }
    }
}
