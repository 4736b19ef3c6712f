/*
 * Holds one list of items in memory and records when it was last set, so callers can judge
 * staleness by age through HasExpired or by an explicit flag through Invalidated; the two are
 * independent and neither clears the items.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.Shared.Core.Cache
{
    internal class MemoryCache<T> : ICacheProvider<T>
    {

        private Boolean _isDisposed;
        private IReadOnlyList<T> _cachedItems = Array.Empty<T>();

        public IReadOnlyList<T> Items
        {
            get => _cachedItems;

            // Any assignment, even of the same list, restarts the age and clears the invalidated
            // flag.
            set
            {
                _cachedItems = value;
                LastUpdated = DateTime.Now;
                Invalidated = false;
            }
        }

        public DateTime? LastUpdated { get; private set; }

        public TimeSpan CacheLifetime { get; set; } = TimeSpan.FromMinutes(20);

        public Boolean HasExpired
        {
            get
            {
                if (LastUpdated == null)
                {
                    return true;
                }
                else
                {
                    var now = DateTime.Now;
                    // The comparison is strictly greater, so with the 20 minute default, items set
                    // at 10:00 still count as fresh at exactly 10:20.
                    return now.Subtract(LastUpdated.Value) > CacheLifetime;
                }
            }
        }

        public Boolean Invalidated { get; private set; }

        public void Invalidate()
        {
            Invalidated = true;
        }

        public void Dispose()
        {
            if (!_isDisposed)
            {
                // After disposal Items returns null rather than the empty array it starts with.
                _cachedItems = null!;
                _isDisposed = true;
            }
            
        }
    }
}
