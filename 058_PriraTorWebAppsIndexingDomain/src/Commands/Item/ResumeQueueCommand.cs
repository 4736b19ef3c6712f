/*
 * MediatR request with no response, carrying only the id of a queue.
 */
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.Item;

public class ResumeQueueCommand: IRequest
{
    public Guid QueueId { get; }

    public ResumeQueueCommand(Guid queueId)
    {
        QueueId = queueId;
    }
}
