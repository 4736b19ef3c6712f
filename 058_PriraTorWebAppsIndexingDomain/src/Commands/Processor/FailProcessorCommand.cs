/*
 * Request with no response whose only data is a processor id.
 */
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.Processor;

public class FailProcessorCommand: IRequest
{
    public Guid ProcessorId { get; }
    public FailProcessorCommand(Guid processorId)
    {
        ProcessorId = processorId;
    }
}
