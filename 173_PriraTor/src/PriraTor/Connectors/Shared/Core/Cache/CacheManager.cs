/*
 * Registry of named caches, stored under their non-generic interface. The generic accessors cast
 * the stored cache back to ICacheProvider<T>, so T must match the type given to Add, or an
 * InvalidCastException follows. The keyed operations that check Contains first throw
 * KeyNotFoundException with the key in the message.
 */
using System.Collections.Generic;

namespace PriraTor.Connectors.Shared.Core.Cache
{
    /// <summary>
    /// Provides access to all the connectors caches.
    /// </summary>
    internal class CacheManager
    {
        private Dictionary<string, ICacheProvider> _caches = new ();

        public IReadOnlyList<T> GetItems<T>(string key)
        {
            if (Contains(key))
            {
                var cache = (ICacheProvider<T>) _caches[key];
                return cache.Items;
            }

            throw new KeyNotFoundException("Cache does not exist: " + key);
        }

        public void SetItems<T>(string key, IReadOnlyList<T> items)
        {
            if (Contains(key))
            {
                var cache = (ICacheProvider<T>) _caches[key];
                cache.Items = items;
            }
            else
            {
                throw new KeyNotFoundException("Cache does not exist: " + key);
            }
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException when the key is already registered.
        /// </summary>
        public void Add<T>(string key, ICacheProvider<T> cache)
        {
            _caches.Add(key, cache);
        }

        public bool Contains(string key) => _caches.ContainsKey(key);

        /// <summary>
        /// There is no Contains check, so a missing key throws the dictionary's own
        /// KeyNotFoundException.
        /// </summary>
        public ICacheProvider<T> GetCache<T>(string key)
        {
            return (ICacheProvider<T>) _caches[key];
        }

        public void Invalidate(string key)
        {
            if (Contains(key))
            {
                var cache = _caches[key];
                cache.Invalidate();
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

        /// <summary>
        /// Drops every registration without invalidating the caches; afterwards, keyed calls throw
        /// for any key.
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
            }
            else
            {
                throw new KeyNotFoundException("Cache does not exist: " + key);
            }
        }
    }
}
