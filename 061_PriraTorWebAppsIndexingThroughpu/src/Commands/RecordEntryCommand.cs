/*
 * Immutable request to record quota use by a processor, against a pool, for a page; its handler
 * replies with the entry's Id.
 */
using System;
using PriraTor.WebApps.Licensing.Contracts;
using MediatR;

namespace PriraTor.WebApps.Indexing.Throughput.Commands
{
	public class RecordEntryCommand
		: IRequest<Guid>
	{
		/// <summary>
		/// The parameter order here is processor, then pool, then page, unlike
		/// QuotaEntry.CaptureForPool, which takes the pool first.
		/// </summary>
		public RecordEntryCommand(Guid processorId, Guid poolId, string pageId)
		{
			ProcessorId = processorId;
			PoolId = poolId;
			PageId = pageId;
		}
		
		public Guid ProcessorId { get; }
		
		public Guid PoolId { get; }
		
		public string PageId { get; }
	}
}
