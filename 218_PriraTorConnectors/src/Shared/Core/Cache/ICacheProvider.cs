namespace PriraTor.Connectors.Shared.Core.Cache;

/// <summary>
/// Generic cache object
/// </summary>
/// <typeparam name="T"></typeparam>
internal interface ICacheProvider<T> : ICacheProvider
{
    /// <summary>
    /// Cached items
    /// </summary>
    IReadOnlyList<T> Items { get; set; }
}

/// <summary>
/// Cache interface, used by different types
/// </summary>
internal interface ICacheProvider
{
    /// <summary>
    /// Cache lifetime, used by HasExpired
    /// </summary>
    TimeSpan CacheLifetime { get; set; }

    /// <summary>
    /// Invalidate the cache
    /// </summary>
    void Invalidate();

    /// <summary>
    /// Dispose currently cached items by this cache provider
    /// </summary>
    void Dispose();

    /// <summary>
    /// Check if the cache has expired based on Last Updated and <see cref="ICacheProvider.CacheLifetime"/>
    /// </summary>
    bool HasExpired { get; }

    /// <summary>
    /// Check if the cache has been invalidated
    /// </summary>
    bool Invalidated { get; }

    /// <summary>
    /// Last updated DateTime if set
    /// </summary>
    DateTime? LastUpdated { get; }
}
