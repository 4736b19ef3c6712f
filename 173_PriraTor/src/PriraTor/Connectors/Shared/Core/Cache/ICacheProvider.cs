/*
 * A time-limited cache contract that exposes lifetime, expiry, invalidation and last update; the
 * generic form adds a typed list of items.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.Shared.Core.Cache;

interface ICacheProvider
{
    TimeSpan CacheLifetime { get; set; }

    void Invalidate();
    void Dispose();

    bool HasExpired { get; }
    bool Invalidated { get; }
    DateTime? LastUpdated { get; }
}

interface ICacheProvider<T> : ICacheProvider
{
    IReadOnlyList<T> Items { get; set; }
}
