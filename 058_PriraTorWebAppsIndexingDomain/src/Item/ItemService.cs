/*
 * Moves an item into another queue as one retried unit of work. MoveToQueue loads the item and the
 * target queue from the event repository, requires the queue to be accepting, dequeues the item if
 * needed, moves and re-enqueues it, then commits.
 */
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Common.Infrastructure.Repository;
using PriraTor.WebApps.Indexing.Domain.Queue;
using WelroMex.API.Pages.Indexing.Models;
using Polly;
using Serilog;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Indexing.Domain.Item
{
    public class ItemService
    {
        private readonly IRepository<IDomainEvent> _repository;

        private readonly ILogger _logger = Log.ForContext<ItemService>();

        public ItemService(IRepository<IDomainEvent> repository, IUnitOfWork uow)
        {
            _repository = repository;
        }

        public async Task MoveToQueue(Guid itemId, Guid targetQueueId, CancellationToken ct)
        {
            // The retry wraps the loads as well as the commit, so an EventConcurrencyException
            // reruns the whole sequence on fresh aggregates, up to three more times, before it
            // propagates.
            await Policy.Handle<EventConcurrencyException>().RetryAsync(3, (exception, i) =>
            {
                _logger.Warning(exception, "Concurrency failure. Trying again");
            }).ExecuteAsync(async () =>
            {
                _logger.Debug("Moving item {itemId} to {targetQueueId}", itemId, targetQueueId);

                var item = _repository.Get<Indexing.Domain.Item.Item>(itemId) ??
                           throw new AggregateNotFoundException<Item>(itemId);

                var target = _repository.Get<Queue.Queue>(targetQueueId) ??
                             throw new AggregateNotFoundException<Indexing.Domain.Queue.Queue>(targetQueueId);

                if (target.State != State.Accepting)
                {
                    throw new InvalidOperationException("Target queue is not currently accepting items");
                }

                // Only an Enqueued item is dequeued first; a Dequeued or Indexed item goes
                // straight to Move and Enqueue.
                if (item.Status == ItemStatus.Enqueued)
                {
                    item.Dequeue();
                }

                item.Move(targetQueueId);
                item.Enqueue();

                await commit(ct);
            });
        }

        private async Task commit(CancellationToken ct)
        {
            try
            {
                await _repository.UnitOfWork.Commit(ct);
            }
            catch (Exception e)
            {
                _logger.Error(e, "Failed to commit changes");
                // Rollback runs before the rethrow, so the caller or retry policy still sees the
                // original exception.
                _repository.UnitOfWork.Rollback();
                throw;
            }
        }
    }
}
