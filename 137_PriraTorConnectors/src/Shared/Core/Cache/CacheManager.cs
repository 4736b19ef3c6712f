/*
 * Keeps named cache providers in one dictionary and gives typed access to their item lists.
 * Providers are stored untyped and cast back to ICacheProvider<T> on each typed call, so the T
 * given must match the one used in Add or an InvalidCastException is thrown. GetItems, SetItems,
 * Invalidate and Remove throw KeyNotFoundException for an unregistered key.
 */
using System.Collections.Generic;

namespace PriraTor.Connectors.Shared.Core.Cache
{
    public class CacheManager
    {
        Dictionary<string, ICacheProvider> _caches = new Dictionary<string, ICacheProvider>();

        public IReadOnlyList<T> GetItems<T>(string key)
        {
            if (Contains(key))
            {
                return ((ICacheProvider<T>)_caches[key]).Items;
            }

            throw new KeyNotFoundException("Cache does not exist: " + key);
        }

        public void SetItems<T>(string key, IReadOnlyList<T> items)
        {
            if (Contains(key))
            {
                ((ICacheProvider<T>)_caches[key]).Items = items;
            }
            else
            {
                throw new KeyNotFoundException("Cache does not exist: " + key);
            }
        }

        public void Add<T>(string key, ICacheProvider<T> cache)
        {
            // Dictionary.Add throws ArgumentException when the key is already registered, so a
            // provider cannot be replaced this way.
            _caches.Add(key, cache);
        }

        public bool Contains(string key)
        {
            return _caches.ContainsKey(key);
        }

        public ICacheProvider<T> GetCache<T>(string key)
        {
            // Indexes without a Contains check, so a missing key throws KeyNotFoundException
            // without the cache name in its message.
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
    }
}
