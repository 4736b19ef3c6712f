using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.Shared.Core.Cache;

/// <summary>
/// Holds a list that expires after CacheLifetime or once invalidated; the Invalidated flag is also
/// kept on its own.
/// </summary>
internal class MemoryCache<T> : ICacheProvider<T>, ICacheProvider
{
    private IReadOnlyList<T> _cachedItems = Array.Empty<T>();
    private bool _isDisposed;

    public IReadOnlyList<T> Items
    {
        get => _cachedItems;
        set
        {
            // take the memory override the old
            _cachedItems = value;
            // Stamps local time; both this and the HasExpired check use DateTime.Now, so a clock
            // change moves the expiry.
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
            {
                // A cache that has never been set counts as expired.
                return true;
            }

            var now = DateTime.Now;
            var cacheExpiry = now.Subtract(LastUpdated.Value);
            // With the default 20 minutes, items set at 10:00 expire after 10:20.
            return Invalidated || cacheExpiry > CacheLifetime;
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
            // After disposal Items returns null instead of an empty list.
            _cachedItems = null;
            _isDisposed = true;
        }
    }
}
