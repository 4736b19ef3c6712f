/*
 * Wires a service provider in which MediatR handlers write queue and item events to a SQLite event
 * store through a scoped unit of work, and a projection streamer replays those events into a
 * separate SQLite read database. Each send runs in its own scope, so every command gets a fresh
 * identity map and unit of work. Projection happens only when a test calls project, after its
 * commands have run. Queries, the read context and the cached-files updater then read or update
 * the projected rows, and the last case adds a file store whose details the updater copies into
 * items.
 */
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.Bus;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.FileManagement.Infrastructure.EF;
using PriraTor.WebApps.Indexing.Commands;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.Queue;
using PriraTor.WebApps.Indexing.Queries;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Enums;
using PriraTor.WebApps.Indexing.ReadModel.Sqlite;
using PriraTor.WebApps.Infrastructure.EventStore.Sqlite;
using PriraTor.WebApps.Metadata.Values;

namespace WebApps.Tests.Indexing;

/// <summary>
/// The indexing read model over SQLite: queue and item commands go through their MediatR handlers
/// into the SQLite event store, the projection streamer replays them into the SQLite read model,
/// and the queries, the read context and the cached-files updater work on it.
/// </summary>
public class SqliteReadModelTests : IDisposable
{
    /// <summary>
    /// A fresh temporary folder per test holds the event, read and file databases, and Dispose
    /// deletes it.
    /// </summary>
    private readonly string _dir = Directory.CreateTempSubdirectory("indexing-read-").FullName;
    private readonly ServiceProvider _services;

    public SqliteReadModelTests()
    {
        var events = Path.Combine(_dir, "events.db3");
        // The event store schema is created synchronously, because a constructor cannot await.
        new SqliteEventBootstrapper(events).Bootstrap(CancellationToken.None).GetAwaiter().GetResult();
        _services = new ServiceCollection()
            .AddSingleton<IEventStorage<IDomainEvent>>(new SqliteEventStorage<IDomainEvent>(events))
            .AddScoped<IIdentityMap<IDomainEvent>, IdentityMap<IDomainEvent>>()
            .AddScoped<IEventStoreUnitOfWork<IDomainEvent>>(sp => new EventStoreUnitOfWork<IDomainEvent>(
                new NullBus(), sp.GetRequiredService<IEventStorage<IDomainEvent>>(), sp.GetRequiredService<IIdentityMap<IDomainEvent>>()))
            .AddScoped<PriraTor.WebApps.Common.Domain.IUnitOfWork>(sp => sp.GetRequiredService<IEventStoreUnitOfWork<IDomainEvent>>())
            .AddScoped<IRepository<IDomainEvent>, Repository<IDomainEvent>>()
            .AddDbContext<IndexingReadContext, IndexingSqliteReadContext>(o => o.UseSqlite($"Data Source={Path.Combine(_dir, "read.db3")}"))
            .AddSingleton<IReadProjector>(new SqliteProjector($"Data Source={Path.Combine(_dir, "read.db3")}"))
            .AddScoped<IReadBootstrap, SqliteReadBootstrap>()
            .AddSingleton(typeof(Microsoft.Extensions.Logging.ILogger<>), typeof(NullLogger<>))
            .AddTransient<IndexingProjectionStreamer>()
            .AddMediatR(c => c.RegisterServicesFromAssemblies(typeof(IndexingProjectionStreamer).Assembly))
            .BuildServiceProvider();
    }

    public void Dispose()
    {
        _services.Dispose();
        // Pooled SQLite connections are cleared so that the database files can be deleted.
        Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        Directory.Delete(_dir, true);
    }

    private async Task<T> send<T>(IRequest<T> request)
    {
        // A scope per request, disposed afterwards, so nothing tracked by one command carries into
        // the next.
        using var scope = _services.CreateScope();
        return await scope.ServiceProvider.GetRequiredService<IMediator>().Send(request);
    }

    private async Task send(IRequest request)
    {
        using var scope = _services.CreateScope();
        await scope.ServiceProvider.GetRequiredService<IMediator>().Send(request);
    }

    /// <summary>Bootstraps the read model and replays the stored events into it.</summary>
    private static async Task project(IServiceProvider services)
    {
        // The bootstrap creates the read schema before the streamer writes to it.
        await services.GetRequiredService<IReadBootstrap>().Bootstrap();
        await services.GetRequiredService<IndexingProjectionStreamer>().Project(CancellationToken.None);
    }

    [Fact]
    public async Task Queued_items_are_projected_into_the_read_model_and_counted_per_queue()
    {
        var type = new SharedQueueType { Id = Guid.NewGuid(), Name = "Invoices" };
        // CreateQueueCommand answers the new queue's id; both queues share one type.
        var inbox = await send(new CreateQueueCommand(new OpenSharedQueueConfiguration(type, "Inbox")));
        var empty = await send(new CreateQueueCommand(new OpenSharedQueueConfiguration(type, "Archive")));
        var first = await send(new CreateItemCommand("alice", inbox, Guid.NewGuid(), "scan-1.pdf", 10));
        var second = await send(new CreateItemCommand("alice", inbox, Guid.NewGuid(), "scan-2.pdf", 20));
        // Both items are enqueued, so both count in Inbox.
        await send(new EnqueueItemCommand(first));
        await send(new EnqueueItemCommand(second));

        using (var scope = _services.CreateScope())
        {
            await project(scope.ServiceProvider);
        }

        var queues = await send(new QueuesQuery { CalculateCounts = true });
        // Counts come back as long values: the empty queue shows 0 and Inbox shows 2, ordered by
        // name.
        Assert.Equal(new[] { ("Archive", 0L), ("Inbox", 2L) },
            queues.Queues.Select(q => (q.Name, q.Count)).OrderBy(q => q.Name));
        Assert.All(queues.Queues, q => Assert.Equal((type.Id, QueueStatus.Open), (q.TypeId, q.Status)));
        var item = await send(new ItemQuery(second));
        Assert.Equal((second, inbox), (item.Id, item.Queue.Id));
    }

    [Fact]
    public async Task Queue_rules_refuse_a_personal_queue_without_an_email_and_items_for_a_closed_queue()
    {
        var personal = new PersonalQueueType { Id = Guid.NewGuid() };
        // A personal queue is named by its owner's email, which appears lower-cased in the read
        // model.
        var mine = await send(new CreateQueueCommand(new OpenPersonalQueueConfiguration(personal, "Alice@Example.com")));
        var closed = await send(new CreateQueueCommand(new OpenSharedQueueConfiguration(new SharedQueueType { Id = Guid.NewGuid() })));
        await send(new CloseQueueCommand(closed));

        // A personal queue whose owner is not an email address is refused.
        await Assert.ThrowsAsync<InvalidOperationException>(() =>
            send(new CreateQueueCommand(new OpenPersonalQueueConfiguration(personal, "alice"))));
        // Creating an item in a closed queue is refused.
        await Assert.ThrowsAsync<InvalidOperationException>(() =>
            send(new CreateItemCommand("alice", closed, Guid.NewGuid(), "scan.pdf", 1)));
        await send(new CreateItemCommand("alice", mine, Guid.NewGuid(), "scan.pdf", 1));

        using var scope = _services.CreateScope();
        await project(scope.ServiceProvider);
        var read = scope.ServiceProvider.GetRequiredService<IndexingReadContext>();
        // The shared queue created without a name appears as default, closed and empty, and the
        // personal queue holds its one item.
        Assert.Equal(new[] { ("alice@example.com", QueueStatus.Open, 1), ("default", QueueStatus.Closed, 0) },
            read.Queues.Select(q => new { q.Name, q.Status, Items = q.Items.Count }).AsEnumerable()
                .Select(q => (q.Name, q.Status, q.Items)).OrderBy(q => q.Name));
    }

    [Fact]
    public async Task A_claimed_item_is_refused_to_another_user_unless_forced_and_the_read_model_shows_the_owner()
    {
        var queue = await send(new CreateQueueCommand(new OpenSharedQueueConfiguration(new SharedQueueType { Id = Guid.NewGuid() })));
        var item = await send(new CreateItemCommand("alice", queue, Guid.NewGuid(), "scan.pdf", 1));
        await send(new EnqueueItemCommand(item));

        // Claims run in order: the first user claims the item, a second user is refused while it
        // is claimed, and a third takes it with force.
        var claims = new[]
        {
            await send(new ClaimItemCommand(item, "alice")),
            await send(new ClaimItemCommand(item, "bob")),
            await send(new ClaimItemCommand(item, "carol", force: true)),
        };
        // Claiming an unknown item throws instead of returning false.
        await Assert.ThrowsAsync<InvalidOperationException>(() => send(new ClaimItemCommand(Guid.NewGuid(), "alice")));

        Assert.Equal(new[] { true, false, true }, claims);
        using var scope = _services.CreateScope();
        await project(scope.ServiceProvider);
        var claimed = scope.ServiceProvider.GetRequiredService<IndexingReadContext>().Items.AsNoTracking().Single(i => i.Id == item).Claimed;
        // The read model shows the forced claimant as the owner.
        Assert.Equal("carol", claimed.UserId);
    }

    [Fact]
    public async Task Files_without_cached_details_get_them_from_the_file_store()
    {
        // A file store and a file database of their own, kept apart from the indexing databases in
        // the same temporary folder.
        var store = new FileStore(Path.Combine(_dir, "files"), new System.IO.Abstractions.FileSystem());
        var files = new DbContextOptionsBuilder().UseSqlite($"Data Source={Path.Combine(_dir, "files.db3")}").Options;
        using (var context = new FileStorageContext(files))
            context.Database.EnsureCreated();
        Guid fileId;
        using (var context = new FileStorageContext(files))
            fileId = await new FilesystemFacade(new FileStorageRepository(context, store), new System.IO.Abstractions.FileSystem())
                .Create(new MemoryStream(new byte[] { 1, 2, 3, 4, 5 }), "invoice.pdf", new MetadataCollection());
        var queue = await send(new CreateQueueCommand(new OpenSharedQueueConfiguration(new SharedQueueType { Id = Guid.NewGuid() })));
        // The item is created with no name and a size of zero, and the projected item then has no
        // Cached value.
        var item = await send(new CreateItemCommand("alice", queue, fileId, null, 0));

        using var scope = _services.CreateScope();
        await project(scope.ServiceProvider);
        var read = scope.ServiceProvider.GetRequiredService<IndexingReadContext>();
        // Before the updater runs, the projected item carries no cached file details.
        Assert.Null(read.Items.AsNoTracking().Single(i => i.Id == item).File.Cached);
        using (var context = new FileStorageContext(files))
            await new CachedFilesUpdater(read, new FileStorageRepository(context, store), scope.ServiceProvider.GetRequiredService<IReadProjector>())
                .Run(CancellationToken.None);

        var file = read.Items.AsNoTracking().Single(i => i.Id == item).File;
        // Five bytes were stored, so the size is 5, and both the name and the Cached value are
        // set.
        Assert.Equal(("invoice.pdf", 5L, true), (file.Name, file.Size, file.Cached.HasValue));
    }
}
