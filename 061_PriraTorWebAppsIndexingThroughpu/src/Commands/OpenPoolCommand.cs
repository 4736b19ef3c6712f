/*
 * Immutable request to open a new pool with a quota and an expiry; its handler replies with the
 * new pool's Id.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Indexing.Throughput.Commands
{
	public class OpenPoolCommand
		: IRequest<Guid>
	{
		public Guid LicenseId { get; }

		public int Quota { get; }

		public DateTime Expiry { get; }
		
		public OpenPoolCommand(Guid licenseId, int quota, DateTime expiry)
		{
			LicenseId = licenseId;
			Quota = quota;
			Expiry = expiry;
		}
	}
}
