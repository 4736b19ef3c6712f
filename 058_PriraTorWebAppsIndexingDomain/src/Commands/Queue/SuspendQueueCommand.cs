/*
 * MediatR request with no response, holding a single queue id.
 */
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.Queue;

public class SuspendQueueCommand : IRequest
{
    public Guid QueueId { get; }

    public SuspendQueueCommand(Guid queueId)
    {
        QueueId = queueId;
    }
}
