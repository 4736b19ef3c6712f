using System;

namespace PriraTor.Connectors.Shared.Core.Cache
{
    /// <summary>
    /// standalone cache provider
    /// </summary>
    internal interface ICacheProvider
    {
        /// <summary>
        /// How long cached items are kept before HasExpired becomes true.
        /// </summary>
        TimeSpan CacheLifetime { get; set; }
        void Invalidate();
        void Dispose();

        bool HasExpired { get; }
        bool Invalidated { get; }
        /// <summary>
        /// Null until the cache has first been filled.
        /// </summary>
        DateTime? LastUpdated { get; }
    }

    /// <summary>
    /// generic typed wrapper with IReadOnlyList
    /// </summary>
    internal interface ICacheProvider<T> : ICacheProvider
    {
        /// <summary>
        /// the cached items are provided by the implementing class
        /// </summary>
        System.Collections.Generic.IReadOnlyList<T> Items { get; set; }
    }
}
