/*
 * Holds one in-memory list with a default lifetime of twenty minutes. Setting Items stamps
 * LastUpdated with local time and clears Invalidated. HasExpired is true before the first set and
 * otherwise compares elapsed time with CacheLifetime. Neither flag empties the items.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.Shared.Core.Cache
{
    internal class MemoryCache<T> : ICacheProvider<T>
    {
        private bool _isDisposed;
        private IReadOnlyList<T> _cachedItems = Array.Empty<T>();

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

        public TimeSpan CacheLifetime { get; set; } = TimeSpan.FromMinutes(20);

        public DateTime? LastUpdated { get; private set; }

        public bool HasExpired
        {
            get
            {
                if (!LastUpdated.HasValue)
                    return true;
                var now = DateTime.Now;
                // Strictly greater: set at 10:00 with 20 minutes, it is still valid at 10:20 and
                // expired at 10:20:01.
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
            if (_isDisposed)
                return;
            // After Dispose, Items returns null.
            _cachedItems = null!;
            _isDisposed = true;
        }
    }
}
