/*
 * Moves an item to another queue inside a Polly retry: it loads the item and target queue from the
 * repository, checks that the target is open, dequeues and moves the item, optionally enqueues it
 * there and commits the unit of work. A failed commit is rolled back and rethrown unchanged, so an
 * EventConcurrencyException from the commit starts a new attempt that re-reads both aggregates.
 */
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Common.Infrastructure.Repository;
using PriraTor.WebApps.Indexing.Domain.Item;
using PriraTor.WebApps.Indexing.Domain.Queue;
using Polly;
using Serilog;

namespace PriraTor.WebApps.Indexing.Domain.Services;

public class ItemService
{
    private readonly IRepository<IDomainEvent> _repository;
    private readonly ILogger _logger = Log.ForContext<ItemService>();

    public ItemService(IRepository<IDomainEvent> repository)
    {
        _repository = repository;
    }

    /// <summary>
    /// Retries up to three more times on EventConcurrencyException, so at most four attempts; other
    /// exceptions propagate at once.
    /// With ignoreState (a queue merge) an item moves whatever its state, and only a dequeued item
    /// is enqueued in the target.
    /// </summary>
    public async Task<MoveToQueueResult> MoveToQueue(Guid itemId, Guid targetQueueId, CancellationToken cancellationToken = default, bool enqueue = true, bool ignoreState = false)
    {
        return await Policy.Handle<EventConcurrencyException>()
            .RetryAsync(3, (exception, i) => { _logger.Warning(exception, "Concurrency failure. Trying again"); })
            .ExecuteAsync(async () =>
            {
                _logger.Debug("Moving item {itemId} to {targetQueueId}", itemId, targetQueueId);
                var item = _repository.Get<Item.Item>(itemId) ?? throw new AggregateNotFoundException<Item.Item>(itemId);
                // Captured before Move so the result reports the queue the item left.
                var sourceQueue = item.QueueId;
                var targetQueue = _repository.Get<Queue.Queue>(targetQueueId) ?? throw new AggregateNotFoundException<Queue.Queue>(targetQueueId);

                // A suspended or closed target throws InvalidOperationException, which the retry
                // policy does not handle, so it fails at once.
                if (targetQueue.State != State.Opened)
                {
                    throw new InvalidOperationException("Target queue is not currently accepting items");
                }

                if (item.Status == ItemStatus.QueuedAwaitingAction)
                {
                    item.Dequeue();
                }

                item.Move(targetQueueId, ignoreState);

                // E.g. enqueue true with ignoreState false always enqueues; with ignoreState true,
                // an item whose status after Move is not Dequeued is left as it is; enqueue false
                // never enqueues.
                if (enqueue && (!ignoreState || item.Status == ItemStatus.Dequeued))
                {
                    item.Enqueue();
                }

                await commit(cancellationToken);

                return new MoveToQueueResult(sourceQueue, targetQueue.Id, itemId);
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
            _repository.UnitOfWork.Rollback();
            throw;
        }
    }
}

/// <summary>
/// Value returned by MoveToQueue: the source queue, target queue and item ids, all read-only.
/// </summary>
public readonly struct MoveToQueueResult(Guid sourceQueueId, Guid targetQueueId, Guid itemId)
{
    public Guid SourceQueueId { get; } = sourceQueueId;
    public Guid TargetQueueId { get; } = targetQueueId;
    public Guid ItemId { get; } = itemId;
}
