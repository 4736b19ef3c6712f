/*
 * MediatR request with no response whose single datum is a processor id.
 */
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.PreProcessor;

public class SplitPreProcessorCommand: IRequest
{
    public Guid ProcessorId { get; }

    public SplitPreProcessorCommand(Guid processorId)
    {
        ProcessorId = processorId;
    }
}
