/*
 * Keeps a registry of caches by string key and forwards typed reads, writes and invalidation to
 * the registered provider. Providers are stored as the non-generic ICacheProvider and cast back to
 * ICacheProvider<T> on each typed call. The T used must therefore match the one the cache was
 * added with, or the cast throws InvalidCastException.
 */
using System.Collections.Generic;

namespace PriraTor.Connectors.Shared.Core.Cache
{
    internal class CacheManager
    {
        private Dictionary<string, ICacheProvider> _caches = new Dictionary<string, ICacheProvider>();

        public IReadOnlyList<T> GetItems<T>(string key)
        {
            if (Contains(key))
                return ((ICacheProvider<T>)_caches[key]).Items;

            throw new KeyNotFoundException("Cache does not exist: " + key);
        }

        public void SetItems<T>(string key, IReadOnlyList<T> items)
        {
            if (Contains(key))
                ((ICacheProvider<T>)_caches[key]).Items = items;
            else
                throw new KeyNotFoundException("Cache does not exist: " + key);
        }

        public void Add<T>(string key, ICacheProvider<T> cache)
        {
            // Dictionary.Add throws ArgumentException on a duplicate key. The cast requires the
            // provider to also implement the non-generic interface, as MemoryCache does.
            _caches.Add(key, (ICacheProvider)cache);
        }

        public bool Contains(string key)
        {
            return _caches.ContainsKey(key);
        }

        public ICacheProvider<T> GetCache<T>(string key)
        {
            // There is no Contains check here. A missing key still throws KeyNotFoundException
            // from the dictionary indexer, but without the key in the message.
            return (ICacheProvider<T>)_caches[key];
        }

        public void Invalidate(string key)
        {
            if (Contains(key))
                _caches[key].Invalidate();
            else
                throw new KeyNotFoundException("Cache does not exist: " + key);
        }

        public void InvalidateAll()
        {
            foreach (var cache in _caches.Values)
                cache.Invalidate();
        }

        public void Clear()
        {
            // Drops every registration without calling Invalidate or Dispose on the providers.
            _caches.Clear();
        }

        public void Remove(string key)
        {
            if (Contains(key))
                _caches.Remove(key);
            else
                throw new KeyNotFoundException("Cache does not exist: " + key);
        }
    }
}
