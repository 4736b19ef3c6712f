using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.Shared.Core.Cache;

/// <summary>
/// Holds cached data along with its lifetime and validity. HasExpired and Invalidated are separate
/// flags: one comes from the lifetime passing and the other from an explicit Invalidate call.
/// LastUpdated is null when no update has been recorded.
/// </summary>
internal interface ICacheProvider
{
    /// <summary>
    /// The duration intended for the cache to remain valid
    /// </summary>
    TimeSpan CacheLifetime { get; set; }

    /// <summary>
    /// Invalidates this instance
    /// </summary>
    void Invalidate ();

    /// <summary>
    /// Declared here as well as through any IDisposable implementation.
    /// </summary>
    void Dispose ();

    /// <summary>
    /// Indicates whether the cache has expired
    /// </summary>
    bool HasExpired { get; }

    /// <summary>
    /// Indicates whether the cache has been invalidated
    /// </summary>
    bool Invalidated { get; }

    /// <summary>
    /// Reads the date and time that the caller was last invoked
    /// </summary>
    DateTime? LastUpdated { get; }
}

/// <summary>
/// Manages the caching of the specified data items for the purpose of performance etc
/// </summary>
internal interface ICacheProvider<T> : ICacheProvider
{
    /// <summary>
    /// Gets or sets the items in this instance
    /// </summary>
    IReadOnlyList<T> Items { get; set; }
}
