/*
 * Defines the cache contract: a non-generic part for lifetime, invalidation and disposal that
 * CacheManager stores, and a generic part that adds the typed item list.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.WebApps.Connectors.Common.Cache
{
    public interface ICacheProvider<T> : ICacheProvider
    {
        IReadOnlyList<T> Items { get; set; }
    }

    public interface ICacheProvider
    {
        TimeSpan CacheLifetime { get; set; }
        void Invalidate();
        void Dispose();
        bool HasExpired { get; }
        bool Invalidated { get; }
        DateTime? LastUpdated { get; }
    }

}
