using System.Collections.Generic;

namespace PriraTor.Connectors.Shared.Core.Cache;

/// <summary>
/// Provides object level caching e.g. caching of a result list on the basis of generic type
/// </summary>
class CacheManager
{
    private Dictionary<string, ICacheProvider> _caches = [];

    /// <summary>
    /// Returns the cached contents of <typeparamref name="T"/> against <paramref name="key"/>
    /// </summary>
    /// <typeparam name="T">The type of value</typeparam>
    /// <param name="key">The key against which to perform the lookup</param>
    /// <returns>
    /// The cached items; a <see cref="KeyNotFoundException"/> is thrown if no cache exists for <paramref name="key"/>.
    /// </returns>
    public IReadOnlyList<T> GetItems<T>(string key)
    {
        if (Contains(key))
        {
            // Expiry and invalidation are not checked here; callers must consult the provider's
            // flags themselves.
            return ((ICacheProvider<T>)_caches[key]).Items;
        }

        throw new KeyNotFoundException("Cache does not exist: " + key);
    }

    /// <summary>
    /// Replaces the cached contents of <typeparamref name="T"/> against <paramref name="key"/>
    /// </summary>
    /// <typeparam name="T">The type of value</typeparam>
    /// <param name="key">The key against which to perform the lookup</param>
    /// <param name="items">The items to store in the cache</param>
    public void SetItems<T>(string key, IReadOnlyList<T> items)
    {
        if (Contains(key))
        {
            ((ICacheProvider<T>)_caches[key]).Items = items;
            return;
        }

        throw new KeyNotFoundException("Cache does not exist: " + key);
    }

    /// <summary>
    /// Saves the <paramref name="cache"/> under the key name <paramref name="key"/> for the generic type <typeparamref name="T"/>
    /// </summary>
    /// <typeparam name="T">The type of value to store</typeparam>
    /// <param name="key">The key uniquely identifying these objects</param>
    /// <param name="cache">The cached items to stash</param>
    public void Add<T>(string key, ICacheProvider<T> cache)
    {
        // A duplicate key throws ArgumentException; Remove the old entry first to replace it.
        _caches.Add(key, cache);
    }

    /// <summary>
    /// Returns <see langword="true"/> if a cache entry for <paramref name="key"/> exists.
    /// </summary>
    /// <param name="key">The key to search for</param>
    /// <returns>Whether or not <paramref name="key"/> exists</returns>
    public bool Contains(string key)
    {
        return _caches.ContainsKey(key);
    }

    public ICacheProvider<T> GetCache<T>(string key)
    {
        // Unlike the other accessors, a missing key throws straight from the dictionary lookup.
        return ((ICacheProvider<T>)_caches[key]);
    }

    /// <summary>
    /// Only flags the entry; the items stay readable until they are replaced.
    /// </summary>
    public void Invalidate(string key)
    {
        if (Contains(key))
        {
            _caches[key].Invalidate();
            return;
        }

        throw new KeyNotFoundException("Cache does not exist: " + key);
    }

    public void InvalidateAll()
    {
        foreach (var cache in _caches.Values)
        {
            cache.Invalidate();
        }
    }

    /// <summary>
    /// Drops the entries without invalidating or disposing them.
    /// </summary>
    public void Clear()
    {
        _caches.Clear();
    }

    public void Remove(string key)
    {
        if (Contains(key))
        {
            _caches.Remove(key);
            return;
        }

        throw new KeyNotFoundException("Cache does not exist: " + key);
    }
}
