using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.Shared.Core.Cache;

/// <summary>
/// Non-generic base so caches of any item type can be expired or invalidated together.
/// </summary>
internal interface ICacheProvider
{
    TimeSpan CacheLifetime { get; set; }

    void Invalidate();

    void Dispose();

    /// <summary>
    /// Returns true if cache TTL lifetime has expired.
    /// </summary>
    bool HasExpired { get; }

    bool Invalidated { get; }

    /// <summary>
    /// Null until the cache has first been filled.
    /// </summary>
    DateTime? LastUpdated { get; }
}

internal interface ICacheProvider<T> : ICacheProvider
{
    IReadOnlyList<T> Items { get; set; }
}
