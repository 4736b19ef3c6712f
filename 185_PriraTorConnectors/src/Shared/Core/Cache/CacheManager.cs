/*
 * Keeps named cache providers of differing item types in one map keyed by string, and reads,
 * replaces, invalidates or removes them by key. A provider must be added with Add before any other
 * keyed call. Later calls must use the same T it was added with, because each generic call casts
 * the stored provider to ICacheProvider<T>, and a mismatch throws InvalidCastException.
 */
using System.Collections.Generic;

namespace PriraTor.Connectors.Shared.Core.Cache;

/// <summary>
/// Simple CacheManager to manage different caches
/// </summary>
internal class CacheManager
{
    private Dictionary<string, ICacheProvider> _caches = new Dictionary<string, ICacheProvider>();

    public IReadOnlyList<T> GetItems<T>(string key)
    {
        if (this.Contains(key))
        {
            return ((ICacheProvider<T>)this._caches[key]).Items;
        }

        throw new KeyNotFoundException("Cache does not exist: " + key);
    }

    public void SetItems<T>(string key, IReadOnlyList<T> items)
    {
        if (this.Contains(key))
        {
            ((ICacheProvider<T>)this._caches[key]).Items = items;
        }
        else
        {
            throw new KeyNotFoundException("Cache does not exist: " + key);
        }
    }

    public void Add<T>(string key, ICacheProvider<T> cache)
    {
        // Dictionary.Add throws ArgumentException when the key is already present, so adding again
        // cannot replace a provider.
        this._caches.Add(key, cache);
    }

    public bool Contains(string key)
    {
        return this._caches.ContainsKey(key);
    }

    public ICacheProvider<T> GetCache<T>(string key)
    {
        // Unlike the other keyed calls, an unknown key here throws the dictionary's own
        // KeyNotFoundException, whose message does not name the key.
        return (ICacheProvider<T>)this._caches[key];
    }

    public void Invalidate(string key)
    {
        if (this.Contains(key))
        {
            this._caches[key].Invalidate();
        }
        else
        {
            throw new KeyNotFoundException("Cache does not exist: " + key);
        }
    }

    public void InvalidateAll()
    {
        // This only sets each provider's invalidated flag; the providers and their items stay in
        // the map.
        foreach (var cache in this._caches.Values)
        {
            cache.Invalidate();
        }
    }

    public void Clear()
    {
        this._caches.Clear();
    }

    public void Remove(string key)
    {
        if (this.Contains(key))
        {
            this._caches.Remove(key);
        }
        else
        {
            throw new KeyNotFoundException("Cache does not exist: " + key);
        }
    }
}
