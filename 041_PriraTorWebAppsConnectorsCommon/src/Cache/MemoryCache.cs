/*
 * Holds one list of items in memory and tracks when it was last set. Assigning Items stamps
 * LastUpdated with local time and clears the invalidated flag. HasExpired compares that stamp with
 * CacheLifetime, while Invalidate only raises a flag and leaves the items readable. Callers read
 * HasExpired and Invalidated to decide whether to reload.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.WebApps.Connectors.Common.Cache
{
    public class MemoryCache<T> : ICacheProvider<T>
    {
        private bool _isDisposed = false;
        private IReadOnlyList<T> _cachedItems = Array.Empty<T>(); // mutable for easy disposal

        public IReadOnlyList<T> Items
        {
            get
            {
                return _cachedItems;
            }
            set
            {
                _cachedItems = value;
                LastUpdated = DateTime.Now;
                Invalidated = false;
            }
        }

        public TimeSpan CacheLifetime { get; set; } = TimeSpan.FromMinutes(20);

        /// <summary>
        /// Stays null until Items is first assigned, which makes a fresh cache report HasExpired as
        /// true.
        /// </summary>
        public DateTime? LastUpdated { get; private set; }

        public bool HasExpired
        {
            get
            {
                if (!LastUpdated.HasValue)
                {
                    return true;
                }
                else
                {
                    DateTime now = DateTime.Now;
                    // The comparison is strictly greater, so with the default 20 minutes, items
                    // set at 10:00 count as expired only after 10:20:00 has passed.
                    return (now.Subtract(LastUpdated.Value) > CacheLifetime);
                }
            }
        }

        public bool Invalidated { get; private set; }

        /// <summary>
        /// Force the cache to invalidate itself and mark them as no longer valid.
        /// </summary>
        public void Invalidate()
        {
            Invalidated = true;
        }

        public void Dispose()
        {
            if (!_isDisposed)
            {
                // After Dispose, Items returns null until it is assigned again, but _isDisposed
                // stays true, so a second Dispose does nothing.
                _cachedItems = null;
                _isDisposed = true;
            }
        }
    }
}
