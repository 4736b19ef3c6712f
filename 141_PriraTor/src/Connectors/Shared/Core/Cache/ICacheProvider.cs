using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Shared.Core.Cache;

/// <summary>
/// Non-generic base, so code that only invalidates, disposes or checks expiry need not know the
/// item type.
/// </summary>
internal interface ICacheProvider
{
    /// <summary>
    ///     The amount of time items will life in the cache
    /// </summary>
    TimeSpan CacheLifetime { get; set; }

    /// <summary>
    ///     Invalidates the cache - forces a refetch of data
    /// </summary>
    void Invalidate();

    /// <summary>
    ///     Clears and removes the data from the cache
    /// </summary>
    void Dispose();

    /// <summary>
    ///     Whether the cache has expired
    /// </summary>
    bool HasExpired { get; }

    /// <summary>
    ///     Whether the cache has been manually destroyed
    /// </summary>
    bool Invalidated { get; }

    /// <summary>
    ///     The last time the cache was filled
    /// </summary>
    DateTime? LastUpdated { get; }
}

/// <summary>
///     Describes the common functions of a Cache provider
/// </summary>
internal interface ICacheProvider<T> : ICacheProvider
{
    /// <summary>
    /// The cached payload. The typed interface adds only this settable list to the base.
    /// </summary>
    IReadOnlyList<T> Items { get; set; }
}
