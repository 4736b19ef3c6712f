/*
 * Describes a lock on a named resource: its ID, holder user and machine, length, and locked flag.
 * Its creation and expiry times are DateTime values without an offset.
 */
using System;

namespace PriraTor.AuthorityServer.Contracts.Models
{
	public class ResourceLockData
	{
		public string Resource { get; set; }
		public string ID { get; set; }
		public string User { get; set; }
		public string Machine { get; set; }
		public int Length { get; set; }
		public bool Locked { get; set; }
		public DateTime Created { get; set; }
		public DateTime Expires { get; set; }
	}
}
