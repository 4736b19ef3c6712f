/*
 * Handles a reopen-queue command by loading the queue aggregate. Only when its state is Closed
 * does it call Reopen and commit the unit of work; any other state is logged as already open and
 * left untouched.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Common.Infrastructure.Repository;
using PriraTor.WebApps.Indexing.Domain.Commands.Queue;
using PriraTor.WebApps.Indexing.Domain.Queue;
using MediatR;
using Serilog;

namespace PriraTor.WebApps.Indexing.CommandHandlers.Queue
{
    /// <summary>
    /// Opens a queue for writing
    /// </summary>
    public class ReopenQueueCommandHandler : IRequestHandler<ReopenQueueCommand>
    {
        private readonly IRepository<IDomainEvent> _repository;
        private readonly ILogger _logger = Log.ForContext<ReopenQueueCommandHandler>();

        public ReopenQueueCommandHandler(IRepository<IDomainEvent> repository)
        {
            _repository = repository;
        }

        public async Task Handle(ReopenQueueCommand request, CancellationToken cancellationToken)
        {
            // A null result from Get is turned into an AggregateNotFoundException for the
            // requested id.
            var queue = _repository.Get<Domain.Queue.Queue>(request.QueueId)
                        ?? throw new AggregateNotFoundException<Domain.Queue.Queue>(request.QueueId);

            // ignore if already open
            if (queue.State != State.Closed)
            {
                // Every state other than Closed counts as open here, so for those queues nothing
                // is changed or committed.
                _logger.Information("Queue {queueId} already open", queue.Id);
                return;
            }

            // Reopen changes the aggregate in memory, and Commit persists that change with the
            // caller's cancellation token.
            queue.Reopen();
            await _repository.UnitOfWork.Commit(cancellationToken);
        }
    }
}
