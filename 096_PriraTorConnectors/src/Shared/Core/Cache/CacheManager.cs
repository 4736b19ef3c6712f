/*
 * Keeps a registry of named cache providers so callers can read, replace, invalidate or drop a
 * cache's items by string key. Providers are stored untyped, and typed access casts them back to
 * ICacheProvider<T>, so the T used to read or write must match the T given at Add. GetItems,
 * SetItems, Invalidate and Remove check Contains first and throw KeyNotFoundException naming the
 * key. GetCache skips that check, so an unknown key surfaces as the dictionary's own
 * KeyNotFoundException.
 */
using System.Collections.Generic;

namespace PriraTor.Connectors.Shared.Core.Cache;

internal class CacheManager
{
    private Dictionary<string, ICacheProvider> _caches = [];

    public IReadOnlyList<T> GetItems<T>(string key)
    {
        if (!Contains(key))
        {
            throw new KeyNotFoundException("Cache does not exist: " + key);
        }

        // Throws InvalidCastException if the provider under this key is not an ICacheProvider<T>
        // for this T.
        var cache = (ICacheProvider<T>)_caches[key];
        return cache.Items;
    }

    public void SetItems<T>(string key, IReadOnlyList<T> items)
    {
        if (!Contains(key))
        {
            throw new KeyNotFoundException("Cache does not exist: " + key);
        }

        var cache = (ICacheProvider<T>)_caches[key];
        cache.Items = items;
    }

    public void Add<T>(string key, ICacheProvider<T> cache)
    {
        // Dictionary.Add throws ArgumentException on a duplicate key, so replacing a cache needs
        // Remove first.
        _caches.Add(key, cache);
    }

    public bool Contains(string key)
    {
        return _caches.ContainsKey(key);
    }

    public ICacheProvider<T> GetCache<T>(string key)
    {
        return (ICacheProvider<T>)_caches[key];
    }

    public void Invalidate(string key)
    {
        if (!Contains(key))
        {
            throw new KeyNotFoundException("Cache does not exist: " + key);
        }

        _caches[key].Invalidate();
    }

    public void InvalidateAll()
    {
        // Every provider is marked invalid but stays registered; Clear is what drops them.
        foreach (var cache in _caches.Values)
        {
            cache.Invalidate();
        }
    }

    public void Clear()
    {
        _caches.Clear();
    }

    public void Remove(string key)
    {
        if (!Contains(key))
        {
            throw new KeyNotFoundException("Cache does not exist: " + key);
        }

        _caches.Remove(key);
    }
}
