/*
 * Contract for a cache with a settable lifetime, manual invalidation, disposal, and expiry and
 * last-update queries.
 */
namespace PriraTor.Connectors.Shared.Core.Cache;

internal interface ICacheProvider
{
	TimeSpan CacheLifetime { get; set; }

	void Invalidate();
    
	void Dispose();

	bool HasExpired { get; }

	bool Invalidated { get; }

	DateTime? LastUpdated { get; }
}
