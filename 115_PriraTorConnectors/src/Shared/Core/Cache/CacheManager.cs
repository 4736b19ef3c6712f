/*
 * Keeps a registry of named cache providers in one dictionary and reaches their items by key,
 * casting each stored provider back to ICacheProvider<T> for the element type the caller names. A
 * provider must be registered with Add before GetItems, SetItems, Invalidate or Remove use its
 * key; those methods throw KeyNotFoundException for an unknown key.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.Shared.Core.Cache
{
    internal class CacheManager
    {
        private Dictionary<String, ICacheProvider> _caches = new Dictionary<String, ICacheProvider>();

        /// <summary>
        /// The T asked for must match the T the provider was added with, or the cast throws
        /// InvalidCastException.
        /// </summary>
        public IReadOnlyList<T> GetItems<T>(String key)
        {
            if (Contains(key))
            {
                return ((ICacheProvider<T>)_caches[key]).Items;
            }
            else
            {
                throw new KeyNotFoundException("Cache does not exist: " + key);
            }
        }

        public void SetItems<T>(String key, IReadOnlyList<T> items)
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

        /// <summary>
        /// Dictionary.Add throws ArgumentException if the key is already registered.
        /// </summary>
        public void Add<T>(String key, ICacheProvider<T> cache)
        {
            _caches.Add(key, cache);
        }

        public Boolean Contains(String key)
        {
            return _caches.ContainsKey(key);
        }

        /// <summary>
        /// Unlike the other lookups this has no Contains check, so a missing key surfaces the
        /// dictionary's own KeyNotFoundException.
        /// </summary>
        public ICacheProvider<T> GetCache<T>(String key)
        {
            return ((ICacheProvider<T>)_caches[key]);
        }

        public void Invalidate(String key)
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
            foreach (var c in _caches.Values)
            {
                c.Invalidate();
            }
        }

        public void Clear()
        {
            _caches.Clear();
        }

        public void Remove(String key)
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
