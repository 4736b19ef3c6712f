/*
 * Holds one list of items in memory with the time it was last set, and reports expiry after a
 * configurable lifetime plus a separate invalidation flag that the next assignment clears.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.Shared.Core.Cache;

class MemoryCache<T> : ICacheProvider<T>
{
    IReadOnlyList<T> _cachedItems = [];
    bool _isDisposed;

    public IReadOnlyList<T> Items
    {
        get
        {
            return _cachedItems;
        }
        set
        {
            _cachedItems = value;
            // Assigning items restarts the lifetime clock and undoes any earlier Invalidate call.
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
            // A cache that has never been assigned counts as expired, even though Items starts as
            // an empty list.
            if (!LastUpdated.HasValue)
            {
                return true;
            }

            var time_diff = DateTime.Now.Subtract(LastUpdated.Value);
            return time_diff > CacheLifetime;
        }
    }

    public bool Invalidated { get; private set; }

    public void Invalidate() => Invalidated = true;

    public void Dispose()
    {
        if (_isDisposed == false)
        {
            _cachedItems = null!;
            _isDisposed = true;
        }
    }
}
