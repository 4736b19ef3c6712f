/*
 * Joins the repository, the unit of work, the identity map and the SQLite event store, with a bus
 * that records what it is handed. A Counter aggregate's events are tracked on Add and stored on
 * Commit, then handed to the bus, which is committed; when storing fails on a concurrency
 * conflict, the bus is rolled back and nothing is published. Every repository() call bootstraps
 * the same database file and builds fresh collaborators, so a second repository acts as a
 * concurrent writer and a third reads back what was stored.
 */
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.Bus;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Infrastructure.EventStore.Sqlite;
using WebApps.Tests.EventStore;

namespace WebApps.Tests.Common;

/// <summary>
/// The repository and unit of work over the SQLite event store, as the web app joins them: changes
/// are stored, then published on the bus; a failed commit rolls back store and bus.
/// </summary>
public class EventStoreUnitOfWorkTests : IDisposable
{
    /// <summary>
    /// One database file per test instance, which Dispose deletes.
    /// </summary>
    private readonly string _dbFile = Path.Combine(Path.GetTempPath(), $"uow-{Guid.NewGuid():N}.db3");
    private readonly RecordingBus _bus = new();

    public void Dispose()
    {
        // Pooled SQLite connections can keep the file open, so the pools are cleared before the
        // file is deleted.
        Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        File.Delete(_dbFile);
    }

    private async Task<Repository<DomainEvent>> repository()
    {
        // Bootstrapping runs on every call against the same file, and the reload assertions rely
        // on it leaving existing events in place.
        await new SqliteEventBootstrapper(_dbFile).Bootstrap(CancellationToken.None);
        // The repository and the unit of work share one identity map, so what Add tracks is what
        // Commit writes.
        var identityMap = new IdentityMap<DomainEvent>();
        var uow = new EventStoreUnitOfWork<DomainEvent>(_bus, new SqliteEventStorage<DomainEvent>(_dbFile), identityMap);
        return new Repository<DomainEvent>(uow, identityMap);
    }

    [Fact]
    public async Task Committed_changes_are_stored_then_published_and_load_back()
    {
        var repo = await repository();
        var counter = new Counter(Guid.NewGuid());
        counter.Increment(3);
        counter.Increment(4);
        repo.Add(counter);

        await repo.UnitOfWork.Commit(CancellationToken.None);

        // Both increments are published in order, after a single bus commit.
        Assert.Equal(new[] { 3, 4 }, _bus.Published.Cast<CounterIncremented>().Select(e => e.By));
        Assert.Equal(1, _bus.Commits);
        var loaded = (await repository()).GetNoTracking<Counter>(counter.Id);
        // Loading replays 3 and 4, giving a total of 7; an unknown id gives null.
        Assert.Equal(7, loaded.Total);
        Assert.Null((await repository()).GetNoTracking<Counter>(Guid.NewGuid()));
    }

    [Fact]
    public async Task A_conflicting_commit_is_rolled_back_and_nothing_is_published()
    {
        var repo = await repository();
        var id = Guid.NewGuid();
        var first = new Counter(id);
        first.Increment(1);
        repo.Add(first);
        await repo.UnitOfWork.Commit(CancellationToken.None);
        _bus.Published.Clear();

        var other = await repository();
        // A new aggregate whose id already has a stored stream, so committing it conflicts with
        // the first commit.
        var stale = new Counter(id);
        stale.Increment(9);
        other.Add(stale);

        await Assert.ThrowsAsync<EventConcurrencyException>(() => other.UnitOfWork.Commit(CancellationToken.None));
        Assert.Empty(_bus.Published);
        // The failed commit rolls the bus back once and leaves the stored total at 1.
        Assert.Equal(1, _bus.Rollbacks);
        Assert.Equal(1, (await repository()).GetNoTracking<Counter>(id).Total);
    }

    [Fact]
    public async Task After_a_conflicting_commit_the_same_unit_of_work_commits_only_what_is_tracked_next()
    {
        var id = Guid.NewGuid();
        var first = new Counter(id);
        first.Increment(1);
        var other = await repository();
        other.Add(first);
        await other.UnitOfWork.Commit(CancellationToken.None);
        var repo = await repository();
        var stale = new Counter(id);
        stale.Increment(9);
        repo.Add(stale);
        // After the conflict the same unit of work stays usable, and the stale counter is not
        // written again by the next commit.
        await Assert.ThrowsAsync<EventConcurrencyException>(() => repo.UnitOfWork.Commit(CancellationToken.None));
        _bus.Published.Clear();

        var next = new Counter(Guid.NewGuid());
        next.Increment(5);
        repo.Add(next);
        await repo.UnitOfWork.Commit(CancellationToken.None);

        // Only the new counter's event is published, and the conflicting id still holds only its
        // first increment.
        Assert.Equal(new[] { 5 }, _bus.Published.Cast<CounterIncremented>().Select(e => e.By));
        Assert.Equal(5, (await repository()).GetNoTracking<Counter>(next.Id).Total);
        Assert.Equal(1, (await repository()).GetNoTracking<Counter>(id).Total);
    }

    /// <summary>
    /// Records what the unit of work hands the bus (the web host's bus is MassTransit, in 089).
    /// </summary>
    private class RecordingBus : IBus
    {
        /// <summary>
        /// Messages in the order the unit of work published them; the tests clear the list between
        /// commits.
        /// </summary>
        public List<object> Published { get; } = new();
        public int Commits { get; private set; }
        public int Rollbacks { get; private set; }

        public void Publish(object message) => Published.Add(message);
        public void Publish(IEnumerable<object> messages) => Published.AddRange(messages);

        /// <summary>
        /// Counts commits and ignores the correlation and causation ids.
        /// </summary>
        public Task Commit(CancellationToken ct, Guid? correlationId = null, Guid? causationId = null)
        {
            Commits++;
            return Task.CompletedTask;
        }

        public void Rollback() => Rollbacks++;
    }
}
