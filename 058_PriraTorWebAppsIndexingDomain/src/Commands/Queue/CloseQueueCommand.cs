/*
 * MediatR request with no response, carrying only the queue id.
 */
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.Queue;

public class CloseQueueCommand : IRequest
{
    public Guid QueueId { get; }

    public CloseQueueCommand(Guid queueId)
    {
        QueueId = queueId;
    }
}
