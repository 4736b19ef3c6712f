/*
 * In-memory list cache with an age limit and a manual invalidation flag. Setting Items stores the
 * list, stamps LastUpdated with local time and clears Invalidated. HasExpired is true before any
 * set, or once the age exceeds CacheLifetime: a list set at 10:00 with 20 minutes counts as
 * expired from just after 10:20.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.Shared.Core.Cache;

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

    public TimeSpan CacheLifetime { get; set; } = TimeSpan.FromMinutes(20);

    public bool HasExpired => (LastUpdated is null) || (DateTime.Now.Subtract(LastUpdated.Value) > CacheLifetime);

    public bool Invalidated { get; private set; }

    public void Invalidate()
    {
        Invalidated = true;
    }

    public void Dispose()
    {
        if (!_isDisposed)
        {
            _cachedItems = null;
            _isDisposed = true;
        }
    }
}
