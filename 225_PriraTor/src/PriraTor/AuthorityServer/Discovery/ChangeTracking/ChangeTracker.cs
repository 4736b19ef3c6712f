using System;
using PriraTor.Configuration.Models;

namespace PriraTor.AuthorityServer.Discovery.ChangeTracking
{
	/// <summary>
	/// Store a client copy of an entity (discovery profile configuration) with the last know unmodified server row version of the entity.
	/// </summary>
	public class ChangeTracker
	{
		/// <summary>
		/// Discovery profile UID
		/// </summary>
		public Guid Uid { get; }

		/// <summary>
		/// Local copy of entity, possibly modified
		/// </summary>
		public DiscoveryProfileConfiguration LocalEntity { get; set; }

		/// <summary>
		/// The server entity the last time we checked (if none means was added by us without an initial server version)
		/// </summary>
		public DiscoveryProfileConfiguration? ServerEntity { get; set; }

		/// <summary>
		/// The last known and unmodified server row version of the entity (if known)
		/// </summary>
		public byte[]? RowVersion { get; set; }

		/// <summary>
		/// Tracked entity state
		/// </summary>
		public EntityState State { get; set; }

		public ChangeTracker(Guid uid, DiscoveryProfileConfiguration local_copy)
		{
			// An empty GUID is rejected, so every tracker has a real profile UID.
			if (!(uid != Guid.Empty)) throw new ArgumentNullException(nameof(uid));
			Uid = uid;

			// A null local copy is rejected; ServerEntity and RowVersion may stay null for
			// entities added locally.
			LocalEntity = local_copy ?? throw new ArgumentNullException(nameof(local_copy));
		}
	}
}
