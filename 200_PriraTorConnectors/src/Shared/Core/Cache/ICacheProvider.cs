/*
 * Contract for a cache with a settable lifetime, expiry and invalidation flags, and last-update
 * time; the generic form adds a list of items.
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
