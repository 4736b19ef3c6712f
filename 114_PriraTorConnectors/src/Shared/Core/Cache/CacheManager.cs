namespace PriraTor.Connectors.Shared.Core.Cache;

using System.Collections.Generic;

/// <summary>
/// Handles storing caches of type <see cref="ICacheProvider{T}"/> so that multiple actions can share the same cache data
/// </summary>
internal class CacheManager
{
    private Dictionary<string, ICacheProvider> _caches = [];

    /// <summary>
    /// Gets the items of the specified cache
    /// </summary>
    /// <typeparam name="T">The type of object the cache contains</typeparam>
    /// <param name="key">The key of the cache</param>
    /// <returns>The cached items or an empty collection if none available</returns>
    public IReadOnlyList<T> GetItems<T>(string key)
    {
        if (Contains(key))
        {
            // Throws InvalidCastException if the cache was added with a different T.
            return ((ICacheProvider<T>)_caches[key]).Items;
        }

        throw new KeyNotFoundException("Cache does not exist: " + key);
    }

    /// <summary>
    /// Sets the items of the specified cache
    /// </summary>
    /// <typeparam name="T">The type of object the cache contains</typeparam>
    /// <param name="key">The key of the cache</param>
    /// <param name="items">The cached items</param>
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
    /// Adds a new cache to the collection of caches
    /// </summary>
    /// <typeparam name="T">The type of object the cache contains</typeparam>
    /// <param name="key">A unique key to identify the cache</param>
    /// <param name="cache">The cache to add</param>
    public void Add<T>(string key, ICacheProvider<T> cache)
    {
        // A duplicate key throws ArgumentException; call Remove first to replace a cache.
        _caches.Add(key, cache);
    }

    /// <summary>
    /// Checks whether the specified cache exists
    /// </summary>
    /// <param name="key">The key of the cache to check</param>
    /// <returns>True if the cache exists, false otherwise</returns>
    public bool Contains(string key)
    {
        return _caches.ContainsKey(key);
    }

    /// <summary>
    /// Returns the specified cache
    /// </summary>
    /// <typeparam name="T">The type of object the cache contains</typeparam>
    /// <param name="key">The key of the cache to return</param>
    public ICacheProvider<T> GetCache<T>(string key)
    {
        // Unlike GetItems, a missing key throws the dictionary's own KeyNotFoundException and has
        // no custom message.
        return (ICacheProvider<T>)_caches[key];
    }

    /// <summary>
    /// Invalidates the specified cache
    /// </summary>
    /// <param name="key">The key of the cache to invalidate</param>
    /// <exception cref="KeyNotFoundException">Thrown when the specified cache does not exist</exception>
    public void Invalidate(string key)
    {
        if (Contains(key))
        {
            // The items are kept; only the flag is set, and the owner of the cache decides when to
            // refill it.
            _caches[key].Invalidate();
            return;
        }

        throw new KeyNotFoundException("Cache does not exist: " + key);
    }

    /// <summary>
    /// Invalidates all available caches
    /// </summary>
    public void InvalidateAll()
    {
        foreach (var cache in _caches.Values)
        {
            cache.Invalidate();
        }
    }

    /// <summary>
    /// Clears out the collection of current caches. Must be repopulated before using
    /// </summary>
    public void Clear()
    {
        // The caches are dropped without being disposed.
        _caches.Clear();
    }

    /// <summary>
    /// Removes the specified cache from the collection of caches
    /// </summary>
    /// <param name="key">The key of the cache to remove</param>
    /// <exception cref="KeyNotFoundException">Thrown when the specified cache does not exist</exception>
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
