/*
 * Request with no response whose only data is a queue id.
 */
using MediatR;

namespace PriraTor.WebApps.Indexing.Domain.Commands.Queue;

public class ReopenQueueCommand : IRequest
{
    public Guid QueueId { get; }

    public ReopenQueueCommand(Guid queueId)
    {
        QueueId = queueId;
    }
}
