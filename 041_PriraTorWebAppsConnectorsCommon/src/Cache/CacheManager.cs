/*
 * Keeps a registry of named caches whose item types differ, stored as the non-generic
 * ICacheProvider so one dictionary can hold them all. A cache must be registered with Add before
 * its key is used. GetItems, SetItems, Invalidate and Remove check the key first and throw
 * KeyNotFoundException when it is missing. Typed access casts the stored provider back to
 * ICacheProvider<T>, so T must match the type used at registration or the cast throws
 * InvalidCastException.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Connectors.Common.Cache
{
    public class CacheManager
    {
        private Dictionary<string, ICacheProvider> _caches = new();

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
            // Dictionary.Add throws on a duplicate key, so to replace a cache under the same name,
            // Remove it first.
            _caches.Add(key, cache);
        }

        public bool Contains(string key)
        {
            return _caches.ContainsKey(key);
        }

        public ICacheProvider<T> GetCache<T>(string key)
        {
            // There is no Contains check here, so a missing key throws KeyNotFoundException from
            // the dictionary indexer itself.
            return (ICacheProvider<T>)_caches[key];
        }

        public void Invalidate(string key)
        {
            if (Contains(key))
            {
                ((ICacheProvider)_caches[key]).Invalidate();
            }
            else
            {
                throw new KeyNotFoundException("Cache does not exist: " + key);
            }
        }

        public void InvalidateAll()
        {
            // Only flags each cache; the items and registrations stay in place.
            foreach (ICacheProvider item in _caches.Values)
            {
                item.Invalidate();
            }
        }

        public void Clear()
        {
            // Drops every registration without calling Dispose on the providers.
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
