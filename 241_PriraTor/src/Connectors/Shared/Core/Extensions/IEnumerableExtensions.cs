/*
 * Two LINQ-style helpers: one wraps each string in a quote marker and doubles any embedded quotes,
 * the other lazily yields the zero-based positions of items that satisfy a predicate.
 */
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Connectors.Shared.Core.Extensions;

internal static class IEnumerableExtensions
{
    /// <summary>
    /// Surrounds string values with the specified quote character, escaping any occurrences within the strings
    /// </summary>
    public static IEnumerable<string> SurroundWithQuotes(this IEnumerable<string> values, string quote = "\"")
    {
        if (values == null) return Enumerable.Empty<string>();
        if (string.IsNullOrEmpty(quote)) return new List<string>(values);

        // Doubling escapes the marker, so a"b becomes "a""b". The Select is deferred until the
        // result is enumerated.
        var escaped_quote = quote + quote;
        return values.Select(s => quote + s.Replace(quote, escaped_quote) + quote);
    }

    public static IEnumerable<int> IndexesWhere<T>(this IEnumerable<T> values, System.Func<T, bool> predicate)
    {
        var index = 0;
        foreach (var value in values)
        {
            if (predicate(value)) yield return index;
            index++;
        }
    }
}
