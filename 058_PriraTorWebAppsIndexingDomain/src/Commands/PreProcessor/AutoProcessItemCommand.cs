/*
 * MediatR request with no response, carrying only a processor id fixed at construction.
 */
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.PreProcessor;

public class AutoProcessItemCommand: IRequest
{
    public Guid ProcessorId { get; }
    public AutoProcessItemCommand(Guid processorId)
    {
        ProcessorId = processorId;
    }
}
