/*
 * Registry of named cache providers with differing item types, giving typed access and
 * invalidation by name or for all. Unknown keys throw KeyNotFoundException, and asking for a T
 * other than the registered one fails the cast with InvalidCastException.
 */
namespace PriraTor.Connectors.Shared.Core.Cache
{
	internal class CacheManager
	{
		private Dictionary<string, ICacheProvider> _caches = [];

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
				return;
			}

			throw new KeyNotFoundException("Cache does not exist: " + key);
		}

		public void Add<T>(string key, ICacheProvider<T> cache)
		{
			// A duplicate key throws from Dictionary.Add rather than replacing the provider.
			_caches.Add(key, cache);
		}

		public bool Contains(string key)
		{
			return _caches.ContainsKey(key);
		}

		public ICacheProvider<T> GetCache<T>(string key)
		{
			return (ICacheProvider<T>)_caches[key];
		}

		public void Invalidate(string key)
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
			foreach (var cache in _caches.Values)
			{
				cache.Invalidate();
			}
		}

		public void Clear()
		{
			// Drops the registrations without invalidating or disposing the providers.
			_caches.Clear();
		}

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
