/*
 * Cache contract with a lifetime, expiry and invalidation state; the generic form adds the cached
 * item list, which can be both read and replaced.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.Shared.Core.Cache
{
    internal interface ICacheProvider<T> : ICacheProvider
    {
        IReadOnlyList<T> Items { get; set; }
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
