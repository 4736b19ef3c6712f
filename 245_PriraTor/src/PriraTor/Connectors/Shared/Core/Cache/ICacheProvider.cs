using System;

namespace PriraTor.Connectors.Shared.Core.Cache
{
    // Defines a cache provider whose purpose is to store items for fast retrieval.
    // Once the cache has expired, the contents are refreshed.
    // Invalidate() can be used to force the cache to refresh the next time the items are required.
    internal interface ICacheProvider
    {
        // The duration that the cache is valid for.
        TimeSpan CacheLifetime { get; set; }

        // Invalidate the cache at the next opportunity.
        void Invalidate();

        // Clean up any resources that the cache is holding.
        void Dispose();

        // Returns true when the cache has expired
        bool HasExpired { get; }

        // Return true when the cache has been invalidated
        bool Invalidated { get; }

        // Returns the time that the cache was last updated.
        DateTime? LastUpdated { get; }
    }
}
