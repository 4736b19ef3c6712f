/*
 * MediatR request with no response, carrying only a processor id.
 */
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;

public class RetryProcessorV2Command : IRequest
{
    public Guid ProcessorId { get; }

    public RetryProcessorV2Command(Guid processorId)
    {
        ProcessorId = processorId;
    }
}
