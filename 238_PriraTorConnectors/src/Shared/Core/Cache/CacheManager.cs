/*
 * Keeps named cache providers in a dictionary and reads, replaces, invalidates or removes them by
 * name. Typed access casts the stored provider to ICacheProvider<T>, so T must match the type the
 * cache was added with, or an InvalidCastException follows. GetItems, SetItems, Invalidate and
 * Remove check the name first and throw KeyNotFoundException naming an unknown cache.
 */
using System.Collections.Generic;

namespace PriraTor.Connectors.Shared.Core.Cache
{
    internal class CacheManager
    {
        private readonly Dictionary<string, ICacheProvider> _caches = new Dictionary<string, ICacheProvider>();

        public IReadOnlyList<T> GetItems<T>(
            string key)
        {
            if (Contains(key))
            {
                return ((ICacheProvider<T>)_caches[key]).Items;
            }

            throw new KeyNotFoundException("Cache does not exist: " + key);
        }

        public void SetItems<T>(
            string key,
            IReadOnlyList<T> items)
        {
            if (Contains(key))
            {
                ((ICacheProvider<T>)_caches[key]).Items = items;
                return;
            }

            throw new KeyNotFoundException("Cache does not exist: " + key);
        }

        public void Add<T>(
            string key,
            ICacheProvider<T> cache)
        {
            // Dictionary.Add throws on a duplicate key, so a name can be registered only once
            // until Remove or Clear drops it.
            _caches.Add(key, cache);
        }

        public bool Contains(
            string key)
        {
            return _caches.ContainsKey(key);
        }

        public ICacheProvider<T> GetCache<T>(
            string key)
        {
            // Unlike GetItems there is no Contains check, so an unknown key throws the
            // dictionary's own KeyNotFoundException without the cache name.
            return (ICacheProvider<T>)_caches[key];
        }

        public void Invalidate(
            string key)
        {
            if (Contains(key))
            {
                _caches[key].Invalidate();
                return;
            }

            throw new KeyNotFoundException("Cache does not exist: " + key);
        }

        public void InvalidateAll()
        {
            foreach (var cacheProvider in _caches.Values)
            {
                cacheProvider.Invalidate();
            }
        }

        public void Clear()
        {
            // Drops every provider without invalidating it first.
            _caches.Clear();
        }

        public void Remove(
            string key)
        {
            if (Contains(key))
            {
                _ = _caches.Remove(key);
                return;
            }

            throw new KeyNotFoundException("Cache does not exist: " + key);
        }
    }
}
