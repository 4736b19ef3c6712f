using System;

namespace PriraTor.Connectors.Shared.Core.Cache
{
    /// <summary>
    /// Generic interface for a in-memory based object cache
    /// </summary>
    internal interface ICacheProvider
    {
        /// <summary>
        /// How long the items remain valid for
        /// </summary>
        TimeSpan CacheLifetime { get; set; }
        /// <summary>
        /// Invalidates the cache e.g. immediately marks it ready for a re-fetch on next access
        /// </summary>
        void Invalidate();

        /// <summary>
        /// Declared here explicitly rather than by inheriting IDisposable, so a using statement
        /// does not accept the interface.
        /// </summary>
        void Dispose();

        /// <summary>
        /// Has the cache expired
        /// </summary>
        bool HasExpired { get; }

        /// <summary>
        /// Has the cache been manually invalidated
        /// </summary>
        bool Invalidated { get; }

        /// <summary>
        /// Returns the last time the cache was updated
        /// </summary>
        DateTime? LastUpdated { get; }
    }

    /// <summary>
    /// Cached list; the setter supplies the items for the cache.
    /// </summary>
    internal interface ICacheProvider<T> : ICacheProvider
    {
        System.Collections.Generic.IReadOnlyList<T> Items { get; set; }
    }
}
