/*
 * MediatR request with no response carrying a processor id and an action id, both set once by the
 * constructor.
 */
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;

public class AutomaticallyFailProcessorCommand: IRequest
{
    public Guid ProcessorId { get; }
    public Guid ActionId { get; }

    public AutomaticallyFailProcessorCommand(Guid processorId, Guid actionId)
    {
        ProcessorId = processorId;
        ActionId = actionId;
    }
}
