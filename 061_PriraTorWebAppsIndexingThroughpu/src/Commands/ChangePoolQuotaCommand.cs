/*
 * Immutable request, sent through MediatR, that asks for an existing pool's quota to be set to a
 * new value.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Indexing.Throughput.Commands
{
	public class ChangePoolQuotaCommand
		: IRequest
	{
		public Guid PoolId { get; }
		
		public int Quota { get; }

		public ChangePoolQuotaCommand(Guid poolId, int quota)
		{
			PoolId = poolId;
			Quota = quota;
		}
	}
}
