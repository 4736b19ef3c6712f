/*
 * Cache entry for one profile set, with a UID and expiry fixed at construction and a dictionary of
 * cached profiles keyed by profile UID.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.AuthorityServer.Discovery.Caching
{
	public class DiscoveryProfileSetMemoryCache
	{
		public DiscoveryProfileSetMemoryCache(Guid uid, DateTimeOffset expiry)
		{
			Uid = uid;
			Expiry = expiry;
			Items = new Dictionary<Guid, DiscoveryProfileCacheItem>();
		}

		public Guid Uid { get; }
		public DateTimeOffset Expiry { get; }
		/// <summary>
		/// Starts null and is never assigned here; callers set it.
		/// </summary>
		public DateTimeOffset? LastUpdated { get; set; }

		public IDictionary<Guid, DiscoveryProfileCacheItem> Items { get; }
	}
}
