/*
 * Holds one in-memory item list with a lifetime. Setting Items stamps the local time and clears
 * the invalidated flag, and HasExpired compares the age of that stamp with CacheLifetime.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.Shared.Core.Cache;

internal class MemoryCache<T> : ICacheProvider<T>
{
    private bool _isDisposed;

    public TimeSpan CacheLifetime { get; set; } = TimeSpan.FromMinutes(20);

    private IReadOnlyList<T> _cachedItems = Array.Empty<T>();

    public IReadOnlyList<T> Items
    {
        get => this._cachedItems;
        set
        {
            this._cachedItems = value;

            this.LastUpdated = DateTime.Now;
            this.Invalidated = false;
        }
    }

    public DateTime? LastUpdated { get; private set; }

    public bool HasExpired
    {
        get
        {
            // If Items has never been assigned, the cache counts as expired, so a new cache
            // reports HasExpired until Items is set.
            if (!this.LastUpdated.HasValue)
            {
                return true;
            }

            var now = DateTime.Now;

            // The comparison is strictly greater-than: with the default 20 minutes, items set at
            // 10:00 are expired at 10:20:01 but not at exactly 10:20. Invalidated plays no part
            // here.
            return now.Subtract(this.LastUpdated.Value) > this.CacheLifetime;
        }
    }

    public bool Invalidated { get; private set; }

    public void Invalidate()
    {
        this.Invalidated = true;
    }

    public void Dispose()
    {
        if (!this._isDisposed)
        {
            // After Dispose, Items returns null rather than an empty list.
            this._cachedItems = null;
            this._isDisposed = true;
        }
    }
}
