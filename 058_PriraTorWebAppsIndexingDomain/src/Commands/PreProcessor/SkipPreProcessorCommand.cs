/*
 * Request with no response value, holding only a processor id set at construction.
 */
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.PreProcessor;

public class SkipPreProcessorCommand: IRequest
{
    public Guid ProcessorId { get; }
    public SkipPreProcessorCommand(Guid processorId)
    {
        ProcessorId = processorId;
    }
}
