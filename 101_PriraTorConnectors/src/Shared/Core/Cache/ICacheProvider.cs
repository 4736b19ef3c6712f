namespace PriraTor.Connectors.Shared.Core.Cache
{
    /// <summary>
    /// Caching functionality common to all item types.
    /// </summary>
    internal interface ICacheProvider
    {
        /// <summary>
        /// Cache lifetime.
        /// </summary>
        TimeSpan CacheLifetime { get; set; }

        /// <summary>
        /// Invalidates the cache.
        /// </summary>
        void Invalidate();

        /// <summary>
        /// Releases all resources used by the cache provider.
        /// </summary>
        void Dispose();

        /// <summary>
        /// Determines whether the cache has aged.
        /// </summary>
        bool HasExpired { get; }

        /// <summary>
        /// Indicates whether the cache is in an invalid state.
        /// </summary>
        bool Invalidated { get; }

        /// <summary>
        /// The timestamp for when the cache was last updated.
        /// </summary>
        DateTime? LastUpdated { get; }
    }
}
