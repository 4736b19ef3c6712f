/*
 * The base cache contract tracks lifetime, expiry, explicit invalidation and last update time, and
 * the generic form adds a replaceable read-only list of cached items.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.Shared.Core.Cache
{
    internal interface ICacheProvider
    {
        TimeSpan CacheLifetime { get; set; }
        void Invalidate();
        void Dispose();
        bool HasExpired { get; }
        bool Invalidated { get; }
        DateTime? LastUpdated { get; }
    }

    internal interface ICacheProvider<T> : ICacheProvider
    {
        IReadOnlyList<T> Items { get; set; }
    }

}
