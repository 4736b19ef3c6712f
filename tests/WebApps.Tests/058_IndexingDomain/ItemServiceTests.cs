/*
 * Tests ItemService.MoveToQueue end to end against a SQLite file used by one test only. seed
 * bootstraps the store and commits two open queues, a suspended queue and an enqueued item in one
 * unit of work. Each test then builds new repositories over the same file, so every read sees only
 * what was committed. The third test wraps the storage in ClashOnFirstSave, which commits a second
 * writer between the service's load and its first save. It then checks that the service retries on
 * reloaded state.
 */
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.Bus;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Item;
using PriraTor.WebApps.Indexing.Domain.Queue;
using PriraTor.WebApps.Indexing.Domain.Services;
using PriraTor.WebApps.Infrastructure.EventStore.Sqlite;
using Events = PriraTor.WebApps.Indexing.Domain.Item.Events;

namespace WebApps.Tests.IndexingDomain;

/// <summary>
/// ItemService.MoveToQueue over the repository, unit of work and SQLite event store, as the web app
/// joins them.
/// </summary>
public class ItemServiceTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new class instance for each test, so each test gets its own database file
    /// under the temp directory.
    /// </summary>
    private readonly string _dbFile = Path.Combine(Path.GetTempPath(), $"indexing-{Guid.NewGuid():N}.db3");

    public void Dispose()
    {
        // Pools are cleared first so that no pooled connection still holds the file when it is
        // deleted.
        Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        File.Delete(_dbFile);
    }

    /// <summary>
    /// By default a new SqliteEventStorage is opened on the test file. The clash test passes its
    /// wrapper here so that only the service's repository sees the interleaved writer.
    /// </summary>
    private Repository<IDomainEvent> repository(IEventStorage<IDomainEvent> storage = null) =>
        NullBus.Repository(storage ?? new SqliteEventStorage<IDomainEvent>(_dbFile));

    /// <summary>Stores an enqueued item in one queue and an open and a suspended target queue.</summary>
    private async Task<(Guid item, Guid source, Guid open, Guid suspended)> seed()
    {
        // The store is bootstrapped before the first repository touches the file.
        await new SqliteEventBootstrapper(_dbFile).Bootstrap(CancellationToken.None);
        var repo = repository();
        var source = Queue.Create(Guid.NewGuid(), "Inbox");
        var open = Queue.Create(Guid.NewGuid(), "Accounts");
        var suspended = Queue.Create(Guid.NewGuid(), "Archive");
        // The queue is suspended before the commit, so the stored queue is already suspended when
        // the service loads it as a target.
        suspended.Suspend();
        var item = Item.Create(source.Id, Guid.NewGuid(), "alice", "scan.pdf", 10);
        // After Create and Enqueue the item has exactly two stored events, Created and Enqueued.
        // The later Skip(2) and Count() == 2 rely on this.
        item.Enqueue();
        foreach (var aggregate in new IEventProvider<IDomainEvent>[] { source, open, suspended, item })
            repo.Add((dynamic)aggregate);
        await repo.UnitOfWork.Commit(CancellationToken.None);
        return (item.Id, source.Id, open.Id, suspended.Id);
    }

    [Fact]
    public async Task An_enqueued_item_is_moved_into_an_open_queue_and_stored()
    {
        var (itemId, source, open, _) = await seed();

        // The service gets a new repository, so it must load the item and queues from the store
        // rather than from the seeding instance.
        var result = await new ItemService(repository()).MoveToQueue(itemId, open);

        Assert.Equal((source, open, itemId), (result.SourceQueueId, result.TargetQueueId, result.ItemId));
        // Skip(2) drops the seeded Created and Enqueued events. The move appends Dequeued, Moved
        // and Enqueued in that order: out of the source queue, moved, then queued again in the
        // target.
        var stored = new SqliteEventStorage<IDomainEvent>(_dbFile).GetEvents(itemId).Skip(2).Select(e => e.GetType());
        Assert.Equal(new[] { typeof(Events.Dequeued), typeof(Events.Moved), typeof(Events.Enqueued) }, stored);
        // The item is read through yet another repository, so its queue and status are rebuilt
        // from the stored events alone.
        var item = repository().Get<Item>(itemId);
        Assert.Equal((open, ItemStatus.Enqueued), (item.QueueId, item.Status));
    }

    [Fact]
    public async Task A_suspended_queue_or_a_missing_item_refuses_the_move_and_nothing_is_written()
    {
        var (itemId, source, _, suspended) = await seed();
        var service = new ItemService(repository());

        // A suspended target is refused with InvalidOperationException.
        await Assert.ThrowsAsync<InvalidOperationException>(() => service.MoveToQueue(itemId, suspended));
        // An unknown item id fails on load with AggregateNotFoundException before any queue is
        // checked.
        await Assert.ThrowsAsync<PriraTor.WebApps.Common.Infrastructure.Repository.AggregateNotFoundException<Item>>(() => service.MoveToQueue(Guid.NewGuid(), suspended));

        // Still only the two seeded events: the refused move stored not even its Dequeued step.
        Assert.Equal(2, new SqliteEventStorage<IDomainEvent>(_dbFile).GetEvents(itemId).Count());
        Assert.Equal(source, repository().Get<Item>(itemId).QueueId);
    }

    [Fact]
    public async Task A_move_that_clashes_with_another_writer_is_retried_on_fresh_state()
    {
        var (itemId, _, open, _) = await seed();
        // Between the move's load and its save, another user claims the item.
        var storage = new ClashOnFirstSave(new SqliteEventStorage<IDomainEvent>(_dbFile), async () =>
        {
            // The other writer uses its own repository and unit of work, as a second user's
            // request would.
            var other = repository();
            // The item is loaded as stored (enqueued), and bob's claim is committed as a new
            // event.
            other.Get<Item>(itemId).Claim("bob");
            await other.UnitOfWork.Commit(CancellationToken.None);
        });

        // The service's first save runs through the wrapper, which triggers the interleaved claim.
        await new ItemService(repository(storage)).MoveToQueue(itemId, open);

        var item = repository().Get<Item>(itemId);
        // The final item has both the move and bob's claim. The retry reloaded the item after the
        // claim and did not overwrite it.
        Assert.Equal((open, ItemStatus.Enqueued, "bob"), (item.QueueId, item.Status, item.Claimed.UserId));
        // A single Moved event shows that the clashing first attempt left nothing behind.
        Assert.Single(new SqliteEventStorage<IDomainEvent>(_dbFile).GetEvents(itemId).OfType<Events.Moved>());
    }

    /// <summary>Runs another writer once, just before the first save reaches the store.</summary>
    private class ClashOnFirstSave(IEventStorage<IDomainEvent> inner, Func<Task> otherWriter) : IEventStorage<IDomainEvent>
    {
        /// <summary>
        /// Set on the first Save, so the other writer runs exactly once.
        /// </summary>
        private bool _clashed;

        public void Save(IEventProvider<IDomainEvent> eventProvider, Guid? correlationId = null, Guid? causationId = null)
        {
            if (!_clashed)
            {
                _clashed = true;
                // The service's pending transaction is rolled back first, so the other writer's
                // commit runs on its own.
                inner.Rollback();
                // Save is synchronous, so the other writer's task is waited on here.
                otherWriter().GetAwaiter().GetResult();
                // A new transaction is begun so that the inner Save and the service's later Commit
                // or Rollback still have one to act on.
                inner.BeginTransaction();
            }
            // The save then goes ahead with the item as loaded before the other writer's commit.
            // This is the clash the service has to meet by retrying.
            inner.Save(eventProvider, correlationId, causationId);
        }

        /// <summary>
        /// All other members forward unchanged to the wrapped storage.
        /// </summary>
        public IEnumerable<IDomainEvent> GetEvents(Guid id) => inner.GetEvents(id);
        public void BeginTransaction() => inner.BeginTransaction();
        public Task Commit(CancellationToken ct) => inner.Commit(ct);
        public void Rollback() => inner.Rollback();
        public Task<long> GetEventCount(CancellationToken cancellationToken) => inner.GetEventCount(cancellationToken);
        public Task<long> GetEventCountSince(Guid? id = null, CancellationToken cancellationToken = default) => inner.GetEventCountSince(id, cancellationToken);
        public Task<IEnumerable<IDomainEvent>> GetEvents(long skip = 0, long take = 0) => inner.GetEvents(skip, take);
        public Task<IEnumerable<IDomainEvent>> GetEventsSince(Guid? id = null, long take = 0) => inner.GetEventsSince(id, take);
    }
}
