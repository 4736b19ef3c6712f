/*
 * MediatR request with no response carrying processor, action and stage ids; the constructor takes
 * action before stage, so positional arguments must follow that order.
 */
using MediatR;

namespace PriraTor.WebApps.Indexing.ProcessManagers.ProcessItemV2;

public class NotifySchedulerOfWorkCommand: IRequest
{
    public Guid ProcessorId { get; }
    public Guid StageId { get; }
    public Guid ActionId { get; }

    public NotifySchedulerOfWorkCommand(Guid processorId, Guid actionId, Guid stageId)
    {
        ProcessorId = processorId;
        ActionId = actionId;
        StageId = stageId;
    }
}
