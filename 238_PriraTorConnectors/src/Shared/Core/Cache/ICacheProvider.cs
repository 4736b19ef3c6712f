/*
 * Contracts for a cache with a lifetime, expiry and invalidation state; the generic form adds the
 * cached items as a read-only list.
 */
using System;

namespace PriraTor.Connectors.Shared.Core.Cache
{
    internal interface ICacheProvider<T> : ICacheProvider
    {
        System.Collections.Generic.IReadOnlyList<T> Items { get; set; }
    }

    internal interface ICacheProvider
    {
        TimeSpan CacheLifetime { get; set; }

        void Invalidate();

        void Dispose();

        bool HasExpired { get; }

        bool Invalidated { get; }

        DateTime? LastUpdated { get; }
    }
}
