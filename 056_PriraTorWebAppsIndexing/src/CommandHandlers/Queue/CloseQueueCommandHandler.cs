/*
 * Handles a close-queue command by loading the queue aggregate and skipping it when it is already
 * closed. Otherwise it calls Close and commits the repository's unit of work, so repeating the
 * command is harmless.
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
    /// Closes a queue for writing
    /// </summary>
    public class CloseQueueCommandHandler : IRequestHandler<CloseQueueCommand>
    {
        private readonly IRepository<IDomainEvent> _repository;
        /// <summary>
        /// Serilog logger that tags every entry with this handler type as its source context.
        /// </summary>
        private readonly ILogger _logger = Log.ForContext<CloseQueueCommandHandler>();

        public CloseQueueCommandHandler(IRepository<IDomainEvent> repository)
        {
            _repository = repository;
        }

        public async Task Handle(CloseQueueCommand request, CancellationToken cancellationToken)
        {
            // A null result from Get becomes an AggregateNotFoundException, so an unknown id fails
            // before any state check.
            var queue = _repository.Get<Domain.Queue.Queue>(request.QueueId)
                        ?? throw new AggregateNotFoundException<Domain.Queue.Queue>(request.QueueId);

            // ignore if already closed
            if (queue.State == State.Closed)
            {
                _logger.Information("Queue {queueId} already closed", queue.Id);
                return;
            }

            // Close only changes the in-memory aggregate and the commit below persists it; the
            // early return above means no commit happens for an already closed queue.
            queue.Close();
            await _repository.UnitOfWork.Commit(cancellationToken);
        }
    }
}
