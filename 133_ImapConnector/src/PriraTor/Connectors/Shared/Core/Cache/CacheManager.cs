/*
 * Registry of named caches whose element types differ. Each cache is stored under the non-generic
 * ICacheProvider and cast back to ICacheProvider<T> on access, so T must match the type given to
 * Add or the cast throws InvalidCastException. Getting, setting, invalidating and removing throw
 * KeyNotFoundException for a name that was never added.
 */
using System.Collections.Generic;

namespace PriraTor.Connectors.Shared.Core.Cache;

internal class CacheManager
{
    private Dictionary<string, ICacheProvider> _caches = new();

    public IReadOnlyList<T> GetItems<T>(string key)
    {
        if (Contains(key))
        {
            return ((ICacheProvider<T>)_caches[key]).Items;
        }

        throw new KeyNotFoundException($"Cache does not exist: {key}");
    }

    public void SetItems<T>(string key, IReadOnlyList<T> items)
    {
        if (Contains(key))
        {
            ((ICacheProvider<T>)_caches[key]).Items = items;
        }
        else
        {
            throw new KeyNotFoundException($"Cache does not exist: {key}");
        }
    }

    public void Add<T>(string key, ICacheProvider<T> cache)
    {
        // The provider must also implement the non-generic ICacheProvider, as MemoryCache does.
        // Adding the same name twice throws from Dictionary.Add.
        _caches.Add(key, (ICacheProvider)cache);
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
        if (Contains(key))
        {
            _caches[key].Invalidate();
        }
        else
        {
            throw new KeyNotFoundException($"Cache does not exist: {key}");
        }
    }

    /// <summary>
    /// Only flags each cache; every entry stays registered.
    /// </summary>
    public void InvalidateAll()
    {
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
        if (Contains(key))
        {
            _caches.Remove(key);
        }
        else
        {
            throw new KeyNotFoundException($"Cache does not exist: {key}");
        }
    }
}
