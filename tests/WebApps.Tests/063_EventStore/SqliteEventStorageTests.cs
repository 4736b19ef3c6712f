/*
 * Checks the SQLite event store with a small counter aggregate. Events saved inside a transaction
 * come back in order and replay into the same total and version. A writer whose aggregate starts
 * from an older version is refused at Save, and the stored stream stays unchanged. The
 * bootstrapper must build the database file before the storage is used.
 */
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Infrastructure.EventStore.Sqlite;

namespace WebApps.Tests.EventStore;

public class CounterIncremented : DomainEvent
{
    public int By { get; set; }
}

public class Counter : AggregateRoot<DomainEvent>
{
    public Counter()
    {
        // Registers the replay rule for the counter: each CounterIncremented adds its By to Total,
        // which is how LoadFromHistory rebuilds the total below.
        Handle<CounterIncremented>(e => Total += e.By);
    }

    public Counter(Guid id) : this()
    {
        Id = id;
    }

    public int Total { get; private set; }

    public void Increment(int by) => Apply(new CounterIncremented { By = by });
}

public class SqliteEventStorageTests : IDisposable
{
    private readonly string _dbFile = Path.Combine(Path.GetTempPath(), $"events-{Guid.NewGuid():N}.db3");

    public void Dispose()
    {
        Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        File.Delete(_dbFile);
    }

    private async Task<SqliteEventStorage<DomainEvent>> storage()
    {
        await new SqliteEventBootstrapper(_dbFile).Bootstrap(CancellationToken.None);
        return new SqliteEventStorage<DomainEvent>(_dbFile);
    }

    [Fact]
    public async Task Saved_events_are_read_back_in_order_and_rebuild_the_aggregate()
    {
        var store = await storage();
        var counter = new Counter(Guid.NewGuid());
        counter.Increment(2);
        counter.Increment(5);

        store.BeginTransaction();
        store.Save(counter);
        await store.Commit(CancellationToken.None);

        var events = store.GetEvents(counter.Id).ToList();
        Assert.Equal(new[] { 2, 5 }, events.Cast<CounterIncremented>().Select(e => e.By));
        Assert.Equal(2, counter.Version);
        Assert.Equal(2, await store.GetEventCount(CancellationToken.None));

        var reloaded = new Counter(counter.Id);
        reloaded.LoadFromHistory(events);
        // Replaying 2 and 5 gives 2 + 5 = 7, and one version step per event gives version 2.
        Assert.Equal(7, reloaded.Total);
        Assert.Equal(2, reloaded.Version);
    }

    [Fact]
    public async Task A_stale_writer_is_refused_and_nothing_is_written()
    {
        var store = await storage();
        var id = Guid.NewGuid();
        var first = new Counter(id);
        first.Increment(1);
        store.BeginTransaction();
        store.Save(first);
        await store.Commit(CancellationToken.None);

        // A fresh counter with the same id has seen none of the stored events, so its save
        // conflicts with the one already written; the exception comes from Save, before any
        // commit.
        var stale = new Counter(id);
        stale.Increment(10);
        store.BeginTransaction();
        Assert.Throws<EventConcurrencyException>(() => store.Save(stale));
        // Rollback ends the open transaction; the store still holds only the first writer's event.
        store.Rollback();

        Assert.Single(store.GetEvents(id));
    }
}
