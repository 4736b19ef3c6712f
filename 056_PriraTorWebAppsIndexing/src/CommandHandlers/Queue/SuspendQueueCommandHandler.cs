/*
 * Suspends a queue aggregate loaded by QueueId and commits; a missing queue throws
 * InvalidOperationException before any commit.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Commands.Queue;
using MediatR;

namespace PriraTor.WebApps.Indexing.CommandHandlers.Queue;

public class SuspendQueueCommandHandler : IRequestHandler<SuspendQueueCommand>
{
    private readonly IRepository<IDomainEvent> _repository;

    public SuspendQueueCommandHandler(IRepository<IDomainEvent> repository)
    {
        _repository = repository;
    }

    public async Task Handle(SuspendQueueCommand request, CancellationToken cancellationToken)
    {
        var queue = _repository.Get<Domain.Queue.Queue>(request.QueueId);
        if (queue == null)
            throw new InvalidOperationException("Queue does not exist");
        
        // No status check is made here, so any rule against suspending an already suspended queue
        // lies with Suspend.
        queue.Suspend();
        
        await _repository.UnitOfWork.Commit(cancellationToken);
    }
}
