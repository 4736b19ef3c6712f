/*
 * Keeps one list in memory with a timestamp. Assigning Items stores the list, stamps LastUpdated
 * with local DateTime.Now and clears Invalidated. HasExpired compares that stamp with
 * CacheLifetime and ignores the Invalidated flag.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.Shared.Core.Cache
{
    internal class MemoryCache<T> : ICacheProvider<T>, ICacheProvider
    {
        private IReadOnlyList<T> _cachedItems = Array.Empty<T>();

        private bool _isDisposed;

        public IReadOnlyList<T> Items
        {
            get => _cachedItems;
            set
            {
                _cachedItems = value;
                LastUpdated = DateTime.Now;
                Invalidated = false;
            }
        }

        public DateTime? LastUpdated { get; private set; }

        public TimeSpan CacheLifetime { get; set; } = TimeSpan.FromMinutes(20.0);

        public bool HasExpired
        {
            get
            {
                // A cache never assigned counts as expired, even though Items starts as an empty
                // array.
                if (!LastUpdated.HasValue)
                    return true;

                var now = DateTime.Now;

                // The comparison is strict: with the default 20 minutes, a list set 20 minutes ago
                // is still fresh, and one set 20 minutes and 1 second ago has expired.
                return now.Subtract(LastUpdated.Value) > CacheLifetime;
            }
        }

        public bool Invalidated { get; private set; }

        public void Invalidate()
        {
            Invalidated = true;
        }

        public void Dispose()
        {
            if (! _isDisposed)
            {
                // After Dispose, Items returns null until a new list is assigned.
                _cachedItems = null;
                _isDisposed = true;
            }
        }
    }
}
