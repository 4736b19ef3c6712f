/*
 * Resumes a queue aggregate loaded by QueueId and commits the change; a queue that does not exist
 * throws before anything is committed.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Queue;
using MediatR;
using IDomainEvent = PriraTor.WebApps.Common.Domain.IDomainEvent;

namespace PriraTor.WebApps.Indexing.CommandHandlers.Queue;

public class ResumeQueueCommandHandler : IRequestHandler<ResumeQueueCommand>
{
    private readonly IRepository<IDomainEvent> _repository;

    public ResumeQueueCommandHandler(IRepository<IDomainEvent> repository)
    {
        _repository = repository;
    }

    public async Task Handle(ResumeQueueCommand request, CancellationToken cancellationToken)
    {
        var queue = _repository.Get<Domain.Queue.Queue>(request.QueueId);
        if (queue == null)
            throw new InvalidOperationException("Queue does not exist");
        
        // No status check is made here, so whether a queue that is not suspended may be resumed is
        // decided by Resume itself.
        queue.Resume();
        
        await _repository.UnitOfWork.Commit(cancellationToken);
    }
}
