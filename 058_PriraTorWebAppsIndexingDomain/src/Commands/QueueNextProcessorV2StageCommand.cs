/*
 * MediatR request with no response carrying processor, stage and action ids; the constructor takes
 * them in that order, unlike the property declarations.
 */
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands;

public class QueueNextProcessorV2StageCommand: IRequest
{
    public QueueNextProcessorV2StageCommand(Guid processorId, Guid stageId, Guid actionId)
    {
        ProcessorId = processorId;
        StageId = stageId;
        ActionId = actionId;
    }

    public Guid ActionId { get; }
    public Guid ProcessorId { get; }
    public Guid StageId { get; }
}
