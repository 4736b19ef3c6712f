/*
 * Defines discovery profile records and a named set that groups them. Both satisfy IPrimaryObject
 * for Name and Meta, and each adds its own RowVersion bytes. Profiles also carry an integer
 * Position.
 */
using System.Collections.Generic;

namespace PriraTor.AuthorityServer.Contracts.Discovery
{
	public class DiscoveryProfile : IPrimaryObject
	{
		// IPrimaryObject
		public string Name { get; set; }
		public int Position { get; set; }
		public PrimaryMetaSettings Meta { get; set; }
		public byte[] RowVersion { get; set; }

		// Base properties
		public string CompactedData { get; set; }
	}

	public class DiscoveryProfileSet : IPrimaryObject
	{
		// IPrimaryObject
		public string Name { get; set; }
		public PrimaryMetaSettings Meta { get; set; }
		public byte[] RowVersion { get; set; }

		// Base properties
		public List<DiscoveryProfile> DiscoveryProfiles { get; set; }
	}
}
