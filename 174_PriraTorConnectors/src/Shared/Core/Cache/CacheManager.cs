using System.Collections.Generic;

namespace PriraTor.Connectors.Shared.Core.Cache
{
    /// <summary>
    /// Named caches keyed by string. The item type is fixed when a cache is added, and typed access
    /// with a different T throws InvalidCastException.
    /// </summary>
    internal class CacheManager
    {
        private Dictionary<string, ICacheProvider> _caches = new();

        /// <summary>
        ///     Gets the cached items.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        /// <exception cref="KeyNotFoundException"></exception>
        public IReadOnlyList<T> GetItems<T>(string key)
        {
            // No expiry or invalidation check is made here; stored items are returned as they are.
            if (Contains(key))
            {
                return ((ICacheProvider<T>)_caches[key]).Items;
            }

            throw new KeyNotFoundException("Cache does not exist: " + key);
        }


        /// <summary>
        ///     Sets the cached items.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="items"></param>
        public void SetItems<T>(string key, IReadOnlyList<T> items)
        {
            // For a MemoryCache, setting items also clears the invalidated flag and restarts its
            // lifetime.
            if (Contains(key))
            {
                ((ICacheProvider<T>)_caches[key]).Items = items;
                return;
            }

            throw new KeyNotFoundException("Cache does not exist: " + key);
        }

        /// <summary>
        /// Adds the specified cache.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">The key.</param>
        /// <param name="cache">The cache.</param>
        public void Add<T>(string key, ICacheProvider<T> cache)
        {
            // A duplicate key throws ArgumentException. The provider must also implement the
            // non-generic ICacheProvider, or this cast throws.
            _caches.Add(key, (ICacheProvider)cache);
        }

        /// <summary>
        /// Determines whether the specified cache exists.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>
        ///   <c>true</c> if the cache exists; otherwise, <c>false</c>.
        /// </returns>
        public bool Contains(string key)
        {
            return _caches.ContainsKey(key);
        }

        /// <summary>
        /// Gets the cache.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public ICacheProvider<T> GetCache<T>(string key)
        {
            // Unlike GetItems, a missing key throws directly from the dictionary indexer.
            return (ICacheProvider<T>)_caches[key];
        }

        /// <summary>
        /// Invalidates the specified cache so that the next time the cache is requested it must be populated with
        /// new data.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <exception cref="KeyNotFoundException"></exception>
        public void Invalidate(string key)
        {
            if (Contains(key))
            {
                // Only flags the cache; its items stay readable until they are replaced.
                _caches[key].Invalidate();
                return;
            }

            throw new KeyNotFoundException("Cache does not exist: " + key);
        }

        /// <summary>
        /// Invalidates all caches so that the next time any cache is requested it must be populated with
        /// new data.
        /// </summary>
        public void InvalidateAll()
        {
            foreach (var cache in _caches.Values)
            {
                cache.Invalidate();
            }
        }

        /// <summary>
        /// Clear all the caches.
        /// </summary>
        public void Clear()
        {
            // After Clear, every key must be added again; Get, Set, Invalidate and Remove throw
            // until it is.
            _caches.Clear();
        }

        /// <summary>
        /// Removes the specified cache.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <exception cref="System.Collections.Generic.KeyNotFoundException"></exception>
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
}
