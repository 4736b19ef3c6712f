/*
 * MediatR request that charges one quota entry against a pool for a submission's page. Its handler
 * returns the new entry's id.
 */
using MediatR;

namespace PriraTor.WebApps.Forms.Throughput.Commands;

public class RecordEntryCommand(Guid processorId, Guid poolId, string pageId) : IRequest<Id<QuotaEntry>>
{
    public Guid ProcessorId { get; } = processorId;
    public Guid PoolId { get; } = poolId;
    public string PageId { get; } = pageId;
}
