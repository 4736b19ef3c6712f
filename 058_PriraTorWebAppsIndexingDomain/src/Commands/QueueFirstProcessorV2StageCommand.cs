/*
 * MediatR request with no response carrying a processor id and an action id, both read-only after
 * construction.
 */
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands;


public class QueueFirstProcessorV2StageCommand: IRequest
{
    public Guid ProcessorId { get; }
    public Guid ActionId { get; }

    public QueueFirstProcessorV2StageCommand(Guid processorId, Guid actionId)
    {
        ProcessorId = processorId;
        ActionId = actionId;
    }
}
