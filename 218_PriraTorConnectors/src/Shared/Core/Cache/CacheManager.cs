/*
 * Keeps a registry of caches by string key, stored untyped and cast back to ICacheProvider<T> on
 * typed access. Get, set, invalidate and remove throw KeyNotFoundException for an unknown key, and
 * Add throws for a duplicate one. Asking for a T other than the registered one throws
 * InvalidCastException. Clear drops the registrations without disposing the caches.
 */
namespace PriraTor.Connectors.Shared.Core.Cache;

using System.Collections.Generic;

internal class CacheManager
{
	private Dictionary<string, ICacheProvider> _caches = [];

	public IReadOnlyList<T> GetItems<T>(string key)
	{
		if (Contains(key))
			return ((ICacheProvider<T>)_caches[key]).Items;

		throw new KeyNotFoundException($"Cache does not exist: {key}");
	}

	public void SetItems<T>(string key, IReadOnlyList<T> items)
	{
		if (Contains(key))
			((ICacheProvider<T>)_caches[key]).Items = items;
		else
			throw new KeyNotFoundException($"Cache does not exist: {key}");
	}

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
		return (ICacheProvider<T>)_caches[key];
	}

	public void Invalidate(string key)
	{
		if (Contains(key))
			_caches[key].Invalidate();
		else
			throw new KeyNotFoundException($"Cache does not exist: {key}");
	}

	public void InvalidateAll()
	{
		foreach (var cache in _caches.Values)
			cache.Invalidate();
	}

	public void Clear()
	{
		_caches.Clear();
	}

	public void Remove(string key)
	{
		if (Contains(key))
			_caches.Remove(key);
		else
			throw new KeyNotFoundException($"Cache does not exist: {key}");
	}
}
