/*
 * Describes a cache with a settable lifetime, expiry and invalidation state and a nullable
 * last-update time; the generic form adds the read-only list of cached items.
 */
using System;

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
		System.Collections.Generic.IReadOnlyList<T> Items { get; set; }
	}
}
