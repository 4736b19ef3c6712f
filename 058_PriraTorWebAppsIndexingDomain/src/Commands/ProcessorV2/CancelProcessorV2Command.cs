/*
 * MediatR request with no response, carrying one processor id only, read-only.
 */
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;

public class CancelProcessorV2Command: IRequest
{
    public Guid ProcessorId { get; }

    public CancelProcessorV2Command(Guid processorId)
    {
        ProcessorId = processorId;
    }
}
