/*
 * MediatR request with no response whose only data is a processor id.
 */
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;

public class FailProcessorV2Command: IRequest
{
    public Guid ProcessorId { get; }

    public FailProcessorV2Command(Guid processorId)
    {
        ProcessorId = processorId;
    }
}
