/*
 * Holds a list of items in memory together with the time it was last set; assigning Items restamps
 * that time and clears the invalidated flag. HasExpired compares the elapsed local time with a
 * lifetime that defaults to twenty minutes.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.Shared.Core.Cache;

internal class MemoryCache<T> : ICacheProvider<T>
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

    public TimeSpan CacheLifetime { get; set; } = TimeSpan.FromMinutes(20);

    public bool HasExpired
    {
        get
        {
            // A cache that has never been assigned counts as expired.
            if (!LastUpdated.HasValue)
            {
                return true;
            }

            var time_since_expiry = DateTime.Now.Subtract(LastUpdated.Value);
            return time_since_expiry > CacheLifetime;
        }
    }

    public bool Invalidated { get; private set; }

    public void Invalidate()
    {
        Invalidated = true;
    }


    public void Dispose()
    {
        if (!_isDisposed)
        {
            // After disposal Items returns null.
            _cachedItems = null!;
            _isDisposed = true;
        }
    }
}
