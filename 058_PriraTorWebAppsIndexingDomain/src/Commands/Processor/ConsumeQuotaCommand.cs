/*
 * MediatR request with no response, carrying only one processor id, read-only.
 */
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.Processor;

public class ConsumeQuotaCommand: IRequest
{
    public Guid ProcessorId { get; }
    public ConsumeQuotaCommand(Guid processorId)
    {
        ProcessorId = processorId;
    }
}
