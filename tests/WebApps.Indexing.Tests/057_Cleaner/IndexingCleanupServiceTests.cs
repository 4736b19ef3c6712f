/*
 * Each test seeds items with IndexingStore commands and projects them into the read model. It then
 * drives an IndexingCleanupService built by hand from a DI scope. Item status is read afterwards
 * from a fresh scope, and GetIsRunning and GetRunningDate confirm that the service is idle again
 * after each run.
 */
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Cleaner;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.Queue;
using PriraTor.WebApps.Indexing.Commands;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Enums;

namespace WebApps.Indexing.Tests.Cleaner;

/// <summary>
/// The indexing cleaner (057) over the SQLite stores: its bulk index dequeues and indexes the
/// waiting items older than the date through the app's handlers; its cleanup is written for the SQL
/// Server stores, and on SQLite it removes nothing and returns to idle.
/// </summary>
public class IndexingCleanupServiceTests : IDisposable
{
    private readonly IndexingStore _store = new();

    public void Dispose() => _store.Dispose();

    /// <summary>
    /// Creates a queue of a new random type, stores a one-byte file, and creates and enqueues an
    /// item on it, returning both ids. No projection runs here, so callers must call Project before
    /// reading the item.
    /// </summary>
    private async Task<(Guid queue, Guid item)> enqueued(string name)
    {
        var queue = await _store.Send(new CreateQueueCommand(new OpenSharedQueueConfiguration(new SharedQueueType { Id = Guid.NewGuid() })));
        var item = await _store.Send(new CreateItemCommand("importer", queue, await _store.StoreFile(name, new byte[] { 1 }), name, 1));
        await _store.Send(new EnqueueItemCommand(item));
        return (queue, item);
    }

    /// <summary>
    /// Every dependency comes from the given scope, so the service must not be used after that
    /// scope is disposed.
    /// </summary>
    private IndexingCleanupService service(IServiceScope scope) => new(
        scope.ServiceProvider.GetRequiredService<IndexingReadContext>(),
        scope.ServiceProvider.GetRequiredService<IConfiguration>(),
        new System.IO.Abstractions.FileSystem(),
        scope.ServiceProvider.GetRequiredService<IMediator>(),
        scope.ServiceProvider.GetRequiredService<IFileStorageRepository>());

    [Fact]
    public async Task Bulk_index_indexes_the_waiting_items_added_before_the_date()
    {
        var (_, old) = await enqueued("old.pdf");
        await _store.Project();

        using (var scope = _store.Services.CreateScope())
        {
            var cleaner = service(scope);
            // An item added after the date stays waiting.
            await cleaner.RunBulkIndex(DateTime.UtcNow.AddDays(-1), "admin");
            await _store.Project();
            Assert.Equal(Status.Enqueued, status(old));

            // The second run's cutoff lies a day ahead, so the old item qualifies. Projection
            // keeps running alongside the run, and the sixty-second bound makes a stalled run fail
            // the test instead of hanging it.
            await _store.WhileProjecting(() => cleaner.RunBulkIndex(DateTime.UtcNow.AddDays(1), "admin")).WaitAsync(TimeSpan.FromSeconds(60));
            Assert.False(cleaner.GetIsRunning);
        }

        await _store.Project();
        // The status is read only after a final projection, so the index commands issued during
        // the run are reflected.
        Assert.Equal(Status.Indexed, status(old));
    }

    [Fact]
    public async Task Cleanup_on_the_sqlite_stores_removes_nothing_and_returns_to_idle()
    {
        // The item is dequeued and then indexed, so it is already Indexed and older than the
        // cutoff passed below.
        var (_, item) = await enqueued("done.pdf");
        await _store.Send(new DequeueItemCommand(item));
        await _store.Send(new PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2.IndexProcessedItemCommand(Guid.Empty, item, "alice"));
        await _store.Project();

        using (var scope = _store.Services.CreateScope())
        {
            var cleaner = service(scope);
            await cleaner.RunCleanup(DateTime.UtcNow.AddDays(1));
            Assert.False(cleaner.GetIsRunning);
            Assert.Null(cleaner.GetRunningDate);
        }

        // The item is still Indexed after the cleanup, which shows that the row was neither
        // removed nor changed.
        Assert.Equal(Status.Indexed, status(item));
    }

    /// <summary>
    /// Opens its own scope for each read and uses AsNoTracking, so no entity cached by an earlier
    /// scope is returned. Single throws if the item is missing.
    /// </summary>
    private Status status(Guid item)
    {
        using var scope = _store.Services.CreateScope();
        return scope.ServiceProvider.GetRequiredService<IndexingReadContext>().Items.AsNoTracking().Single(i => i.Id == item).Status;
    }
}
