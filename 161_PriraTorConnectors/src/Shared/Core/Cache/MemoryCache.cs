/*
 * Holds one list of items in memory with a timestamp. It reports expiry once CacheLifetime has
 * passed since the last assignment, and it tracks a separate invalidated flag.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.Shared.Core.Cache
{
    

    internal class MemoryCache<T> : ICacheProvider<T>
    {
        public TimeSpan CacheLifetime { get; set; } = TimeSpan.FromMinutes(20); //default 20 minutes

        //
        // NB this interface is only valid while the calling class implementing these cached items is in scope

        public IReadOnlyList<T> Items
        {
            get => _cachedItems;
            // Assigning items, even the same list, restarts the lifetime and clears any earlier
            // Invalidate call.
            set
            {
                _cachedItems = value;
                LastUpdated = DateTime.Now;
                Invalidated = false;
            }
        }

        private IReadOnlyList<T> _cachedItems = Array.Empty<T>();

        public DateTime? LastUpdated { get; private set; }

        public bool HasExpired
        {
            get
            {
                // A cache that has never been assigned counts as expired, whatever its lifetime.
                if (LastUpdated.HasValue == false)
                {
                    return true;
                }

                var current_time = DateTime.Now;

                return current_time.Subtract(LastUpdated.Value) > CacheLifetime;
            }
        }

        public bool Invalidated { get; private set; }

        public void Invalidate()
        {
            Invalidated = true;
        }

        public void Dispose()
        {
            // After disposal Items returns null instead of the empty array, and a second Dispose
            // does nothing.
            if (_isDisposed == false)
            {
                _cachedItems = null;
                _isDisposed = true;                
            }
        }

        private bool _isDisposed = false;
    }
}
