using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.Shared.Core.Cache
{
    /// <summary>
    /// <see cref="ICacheProvider{T}" /> that stores items in memory for the defined <see cref="CacheLifetime"/> before
    /// they expire.
    /// </summary>
    /// <typeparam name="T">Type of item to cache.</typeparam>
    internal class MemoryCache<T> : ICacheProvider<T>, ICacheProvider
    {
        private bool _isDisposed;
        private IReadOnlyList<T> _cachedItems = Array.Empty<T>();

        public IReadOnlyList<T> Items
        {
            get => _cachedItems;
            // Setting items restarts the lifetime and clears the invalidated flag, even when the
            // same list is set again.
            set
            {
                _cachedItems = value;
                LastUpdated = DateTime.Now;
                Invalidated = false;
            }
        }

        /// <summary>
        /// The length of time to cache the items.
        /// </summary>
        public TimeSpan CacheLifetime { get; set; } = TimeSpan.FromMinutes(20);

        /// <summary>
        /// The <see cref="DateTime"/> when <see cref="Items"/> was last modified.
        /// </summary>
        public DateTime? LastUpdated { get; private set; }

        /// <summary>
        /// Returns <see langword="true"/> when the <see cref="CacheLifetime"/> has passed since <see cref="LastUpdated"/>.
        /// </summary>
        public bool HasExpired
        {
            get
            {
                // A cache that has never been filled counts as expired.
                if (!LastUpdated.HasValue) return true;
                var now = DateTime.Now;
                // Local time is used, so a clock change can shift the expiry. With the 20-minute
                // default, items set at 10:00 expire after 10:20.
                return now.Subtract(LastUpdated.Value) > CacheLifetime;
            }
        }

        /// <summary>
        /// <see langword="true"/> when the cache has been invalidated via <see cref="Invalidate()"/>. This is reset to
        /// <see langword="false" /> when <see cref="Items"/> is set.
        /// </summary>
        public bool Invalidated { get; private set; }

        public void Invalidate()
        {
            Invalidated = true;
        }

        public void Dispose()
        {
            if (_isDisposed) return;
            // After disposal Items returns null.
            _cachedItems = null;
            _isDisposed = true;
        }
    }
}
