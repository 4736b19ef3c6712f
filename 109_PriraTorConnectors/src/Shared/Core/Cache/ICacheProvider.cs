using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.Shared.Core.Cache;

/// <summary>
///     Represents the queryable state of an in-memory cache provider.
/// </summary>
internal interface ICacheProvider
{
    /// <summary>
    ///     Gets/sets the duration the cache is valid for before needing to be refreshed.
    /// </summary>
    TimeSpan CacheLifetime { get; set; }

    /// <summary>
    ///     Forcibly mark the cache as being 'out-of-date', regardless of the cache life timer.
    /// </summary>
    void Invalidate();

    /// <summary>
    ///     Frees all resources owned by the object
    /// </summary>
    void Dispose();

    /// <summary>
    ///     Gets whether the cache has expired, and needs to be refreshed.
    /// </summary>
    bool HasExpired { get; }
    
    /// <summary>
    ///     Returns true if the cache has been invalidated and currently requires a data refresh.
    /// </summary>
    bool Invalidated { get; }

    /// <summary>
    ///     Returns the date this cache was last successfully updated.
    /// </summary>
    /// <remarks>
    ///     Should return null if the cache has not been updated/populated at any point.
    /// </remarks>
    DateTime? LastUpdated { get; }
}

/// <summary>
///     Represents a memory cache provider underlying a collection of objects of type <typeparamref name="T"/>
/// </summary>
internal interface ICacheProvider<T> : ICacheProvider
{
    /// <summary>
    ///     Gets/sets the set of cached items in the cache. The setter is used to update the cache.
    /// </summary>
    IReadOnlyList<T> Items { get; set; }
}
