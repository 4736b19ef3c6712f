/*
 * Declares a cache with a lifetime, last-update time, and expiry and invalidation flags. The
 * generic form adds its items as a read-only list.
 */
namespace PriraTor.Connectors.Shared.Core.Cache {
	internal interface ICacheProvider {
		TimeSpan CacheLifetime { get; set; }
		DateTime? LastUpdated { get; }
		void Invalidate();
		void Dispose();
		bool HasExpired   { get; }
		bool Invalidated  { get; }
	}

	internal interface ICacheProvider<T> : ICacheProvider {
		IReadOnlyList<T> Items { get; set; }
	}
}
