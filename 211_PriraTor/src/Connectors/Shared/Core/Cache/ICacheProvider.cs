/*
 * Describes a cache with a settable lifetime, expiry and invalidation flags and a nullable
 * last-update time; the generic form adds items as a read-only list.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.Shared.Core.Cache {
	internal interface ICacheProvider {
		TimeSpan CacheLifetime { get; set; }

		// Methods
		void					Invalidate();
		void					Dispose();

		// Props
		bool					HasExpired { get; }

		bool					Invalidated { get; }

		DateTime? LastUpdated { get; }
	}

	internal interface ICacheProvider<T> : ICacheProvider
	{
		// Props
		IReadOnlyList<T>		Items { get; set; }
	}
}
