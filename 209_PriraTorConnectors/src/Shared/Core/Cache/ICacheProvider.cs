/*
 * Declares a cache's lifetime, expiry and invalidation state and last update time, plus a typed
 * read-only item list in the generic form.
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
