/*
 * Holds a list of items in memory along with the time it was last set. Setting Items stamps
 * LastUpdated with local time and clears Invalidated. HasExpired is true until the first set and
 * afterwards once more than CacheLifetime has passed, regardless of Invalidated. Dispose drops the
 * list, so Items reads null afterwards.
 */
namespace PriraTor.Connectors.Shared.Core.Cache;

using System;
using System.Collections.Generic;

internal class MemoryCache<T> : ICacheProvider<T>
{
	private IReadOnlyList<T> _cachedItems = Array.Empty<T>();
	private bool _isDisposed;

	public IReadOnlyList<T> Items
	{
		get => _cachedItems;
		set
		{
			_cachedItems = value;
			LastUpdated = DateTime.Now;
			Invalidated = false;
		}
	}

	/// <summary>
	/// Cache lifetime, defaults to 20 minutes.
	/// </summary>
	public TimeSpan CacheLifetime { get; set; } = TimeSpan.FromMinutes(20);

	/// <summary>
	/// Cache last updated timestamp.
	/// </summary>
	public DateTime? LastUpdated { get; private set; }

	public bool HasExpired => LastUpdated == null
			|| System.DateTime.Now.Subtract(LastUpdated.Value) > CacheLifetime;

	public bool Invalidated { get; private set; }

	public void Invalidate()
	{
		Invalidated = true;
	}

	public void Dispose()
	{
		// free managed resources
		if (_isDisposed)
			return;

		_cachedItems = null;

		_isDisposed = true;
	}
}
