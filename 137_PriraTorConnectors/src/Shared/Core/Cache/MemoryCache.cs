using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.Shared.Core.Cache
{
    /// <summary>
    /// An in-memory list cache. Whether it is expired or invalidated is reported through flags, and
    /// Items is still returned either way.
    /// </summary>
    internal class MemoryCache<T> : ICacheProvider<T>
    {
        /// <summary>
        /// How long the cached data will be available from the lastupdate timestamp
        /// Default is twenty minutes
        /// </summary>
        public TimeSpan CacheLifetime { get; set; } = TimeSpan.FromMinutes(20);

        /// <summary>
        /// The cached data store
        /// </summary>
        public IReadOnlyList<T> Items
        {
            get => _cachedItems;
            set
            {
                _cachedItems = value;
                // Uses local time. Setting Items restarts the lifetime and also clears any earlier
                // invalidation.
                LastUpdated = DateTime.Now;
                Invalidated = false;
            }
        }

        /// <summary>
        /// When the data was last cached
        /// </summary>
        public DateTime? LastUpdated { get; private set; } = null;

        /// <summary>
        /// Flag set when the data was never cached or has outlived the cache lifetime
        /// </summary>
        public bool HasExpired => !LastUpdated.HasValue || DateTime.Now.Subtract(LastUpdated.Value) > CacheLifetime;

        /// <summary>
        /// Set only by Invalidate and cleared only by assigning Items. It does not change
        /// HasExpired.
        /// </summary>
        public bool Invalidated { get; private set; } = false;

        public void Invalidate()
        {
            Invalidated = true;
        }

        private IReadOnlyList<T> _cachedItems = [];

        bool _isDisposed = false;
        public void Dispose()
        {
            if (!_isDisposed)
            {
                // After Dispose, Items returns null.
                _cachedItems = null;
                _isDisposed = true;
            }
        }

    }
}
