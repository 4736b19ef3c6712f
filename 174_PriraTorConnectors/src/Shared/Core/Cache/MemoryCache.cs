using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.Shared.Core.Cache
{
    /// <summary>
    /// Implements both interfaces because CacheManager stores the non-generic form and casts back
    /// to the typed one.
    /// </summary>
    internal class MemoryCache<T> : ICacheProvider<T>, ICacheProvider
    {
        private IReadOnlyList<T> _cachedItems = Array.Empty<T>();
        private bool _isDisposed;

        public IReadOnlyList<T> Items
        {
            get => _cachedItems;
            // Any assignment, even of the same list, restarts the lifetime and clears
            // invalidation.
            set
            {
                _cachedItems = value;
                LastUpdated = DateTime.Now;
                Invalidated = false;
            }
        }

        /// <summary>
        /// Gets the last updated.
        /// </summary>
        /// <value>
        /// The last updated.
        /// </value>
        public DateTime? LastUpdated { get; private set; }

        /// <summary>
        /// Indicates if the cache has expired and should be expected to get a new collection when it is requested.
        /// </summary>
        public bool HasExpired
        {
            get
            {
                // A cache that has never been updated counts as expired
                if (LastUpdated == null)
                    return true;

                // Strictly greater: with the default 20 minutes, an update at 10:00 is still valid
                // at 10:20:00 and expired just after.
                return DateTime.Now.Subtract(LastUpdated.Value) > CacheLifetime;
            }
        }

        /// <summary>
        ///     Indicates whether the cache has been explicitly invalidated.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is invalidated; otherwise, <c>false</c>.
        /// </value>
        public bool Invalidated { get; private set; }

        public void Invalidate()
        {
            // Leaves LastUpdated alone, so HasExpired and Invalidated are separate signals.
            Invalidated = true;
        }

        /// <summary>
        ///     Gets or sets the lifetime of the cache; the duration to keep the cache valid before requiring new data
        /// </summary>
        public TimeSpan CacheLifetime { get; set; } = TimeSpan.FromMinutes(20);

        public void Dispose()
        {
            if (!_isDisposed)
            {
                // After Dispose, Items returns null instead of an empty list.
                _cachedItems = null;
                _isDisposed = true;
            }
        }
    }
}
