/*
 * Holds one cached discovery profile: its UID, its configuration and its row version bytes, all
 * set by the constructor and get-only afterwards.
 */
using System;
using PriraTor.Configuration.Models;

namespace PriraTor.AuthorityServer.Discovery.Caching
{
	public class DiscoveryProfileCacheItem
	{
		public DiscoveryProfileCacheItem(Guid uid, DiscoveryProfileConfiguration profile, byte[] row_version)
		{
			Uid = uid;
			Profile = profile;
			RowVersion = row_version;
		}

		public Guid Uid { get; }

		public DiscoveryProfileConfiguration Profile { get; }

		public byte[] RowVersion { get; }
	}
}
