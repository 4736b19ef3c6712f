/*
 * Cache contract with a settable lifetime, explicit invalidation and disposal, and read-only
 * expiry, invalidation and last-update state.
 */
using System;

namespace PriraTor.Connectors.Shared.Core.Cache
{
    // typeless
    internal interface ICacheProvider
    {
        public TimeSpan CacheLifetime { get; set; }

        public void Invalidate();
        public void Dispose();

        public bool HasExpired { get; }
        public bool Invalidated { get; }
        public DateTime? LastUpdated { get; }

    }
}
