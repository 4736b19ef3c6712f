/*
 * Looks up a key in a key-value sequence by copying the sequence into a new dictionary on each
 * call; GetValues returns default when the key is absent.
 */
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.WebApps.Util.Enumerable;

public static class KeyValueCollectionExtensions
{
    public static bool TryGetValues<TKey, TValue>(this IEnumerable<KeyValuePair<TKey, TValue>> values, TKey key, out TValue output)
    {
        // ToDictionary throws on duplicate or null keys instead of returning a match.
        return values.ToDictionary(pair => pair.Key, pair => pair.Value).TryGetValue(key, out output);
    }

    public static TValue GetValues<TKey, TValue>(this IEnumerable<KeyValuePair<TKey, TValue>> values, TKey key)
    {
        var collection = values.ToDictionary(pair => pair.Key, pair => pair.Value);
        return collection.TryGetValue(key, out var output) ? output : default(TValue);
    }
}
