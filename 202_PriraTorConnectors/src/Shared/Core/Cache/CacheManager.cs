/*
 * Keeps named cache providers of mixed item types in one dictionary; callers register a provider
 * with Add and then reach it by key with the same type argument. The keyed methods other than Add,
 * Contains and GetCache throw KeyNotFoundException naming the key when it is not registered.
 */
namespace PriraTor.Connectors.Shared.Core.Cache;

internal class CacheManager
{
    #region Private member variables...

    private Dictionary<string, ICacheProvider> _caches = new Dictionary<string, ICacheProvider>();

    #endregion

    #region Public members...

    public IReadOnlyList<T> GetItems<T>(string key)
    {
        if (Contains(key))
        {
            // The cast needs the T given to Add; any other T throws InvalidCastException.
            return ((ICacheProvider<T>) _caches[key]).Items;
        }

        throw new KeyNotFoundException("Cache does not exist: " + key);
    }

    public void SetItems<T>(string key, IReadOnlyList<T> items)
    {
        if (Contains(key))
        {
            ((ICacheProvider<T>) _caches[key]).Items = items;
        }
        else
        {
            throw new KeyNotFoundException("Cache does not exist: " + key);
        }
    }

    public void Add<T>(string key, ICacheProvider<T> cache)
    {
        // Dictionary.Add throws ArgumentException when the key is already registered.
        _caches.Add(key, cache);
    }

    public bool Contains(string key)
    {
        return _caches.ContainsKey(key);
    }

    public ICacheProvider<T> GetCache<T>(string key)
    {
        return (ICacheProvider<T>) _caches[key];
    }

    public void Invalidate(string key)
    {
        if (Contains(key))
        {
            _caches[key].Invalidate();
        }
        else
        {
            throw new KeyNotFoundException("Cache does not exist: " + key);
        }
    }

    public void InvalidateAll()
    {
        foreach (var cache in _caches.Values)
        {
            cache.Invalidate();
        }
    }

    public void Clear()
    {
        // Only drops the registrations; no provider is invalidated or disposed here.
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
            throw new KeyNotFoundException("Cache does not exist: " + key);
        }
    }

    #endregion
}
