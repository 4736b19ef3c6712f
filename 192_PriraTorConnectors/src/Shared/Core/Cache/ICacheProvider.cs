namespace PriraTor.Connectors.Shared.Core.Cache;

/// <summary>
/// An interface which defines the behaviour for a cache provider which can be used to cache and invalidated data
/// </summary>
/// <typeparam name="T">The type of data that will be cached</typeparam>
internal interface ICacheProvider<T> : ICacheProvider {
	/// <summary>
	/// Gets and sets the actual data that is being cached
	/// </summary>
	IReadOnlyList<T> Items { get; set; }
}

/// <summary>
/// An interface which defines the behaviour for a cache provider which can be used to cache and invalidated data
/// </summary>
internal interface ICacheProvider {
	/// <summary>
	/// Gets or sets the cache lifetime
	/// </summary>
	TimeSpan CacheLifetime { get; set; }

	/// <summary>
	/// Invalidates the item's data and flags it ready for re-population.
	/// </summary>
	void Invalidate();

	/// <summary>
	/// Called to free managed object resources
	/// </summary>
	void Dispose();

	/// <summary>
	/// Returns True if the item has expired
	/// </summary>
	bool HasExpired { get; }

	/// <summary>
	/// Gets a flag indicating whether or not data has been invalidated
	/// </summary>
	bool Invalidated { get; }

	/// <summary>
	/// Gets the last time the cached data was loaded and cached.
	/// </summary>
	DateTime? LastUpdated { get; }
}
