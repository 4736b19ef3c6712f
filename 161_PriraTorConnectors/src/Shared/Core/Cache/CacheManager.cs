/*
 * Keeps a registry of named cache providers keyed by string, so callers can register a typed
 * provider, read or replace its items, and mark one or all providers as invalidated. Entries are
 * stored untyped and cast back to ICacheProvider<T> on each typed access, so a caller must use the
 * same T it registered with; any other T fails with an InvalidCastException. GetItems, SetItems,
 * Invalidate and Remove throw KeyNotFoundException for a key that was never added.
 */
using System.Collections.Generic;

namespace PriraTor.Connectors.Shared.Core.Cache
{
    internal class CacheManager
    {
        /// <summary>
        /// Holds providers as the non-generic interface so caches of different item types can share
        /// one dictionary.
        /// </summary>
        private Dictionary<string, ICacheProvider> _caches = new Dictionary<string, ICacheProvider>();
        
        public IReadOnlyList<T> GetItems<T>(string key)
        {
            return Contains(key)
                ? ((ICacheProvider<T>) _caches[key]).Items
                : throw new KeyNotFoundException("Cache does not exist: " + key);
        }

        public void SetItems<T>(string key, IReadOnlyList<T> items)
        {
            if (Contains(key))
            {
                var provider = (ICacheProvider<T>)_caches[key];

                provider.Items = items;
            }
            else
            {
                throw new KeyNotFoundException("Cache does not exist: " + key);
            }
        }

        /// <summary>
        /// A duplicate key throws ArgumentException from Dictionary.Add instead of replacing the
        /// existing provider.
        /// </summary>
        public void Add<T>(string key, ICacheProvider<T> cache)
        {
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
