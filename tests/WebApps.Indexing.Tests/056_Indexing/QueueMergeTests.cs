/*
 * Sets up two open queues of the same type, fills the source with one enqueued item and one item
 * taken through dequeue and index, calls the queue service's merge, and then checks the read
 * model. Every change goes through `_store.Send` as a command. `_store.Project` must run before
 * the service is built, because the service reads the read context. It must run again after the
 * merge, so the assertions see the events the merge wrote. The queue service is built by hand
 * inside a scope, from scoped services plus fresh settings-backed objects.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Commands;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.Queue;
using PriraTor.WebApps.Indexing.Domain.Services;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Enums;
using PriraTor.WebApps.Indexing.Services;
using MediatR;
using WebApps.Indexing.Tests.Import;

namespace WebApps.Indexing.Tests.Indexing;

/// <summary>
/// A queue merged into another through the queue service: the source is closed and every item moves, an item
/// waiting in the queue stays waiting and an indexed one moves as it is.
/// </summary>
public class QueueMergeTests : IDisposable
{
    private readonly IndexingStore _store = new();

    public void Dispose() => _store.Dispose();

    [Fact]
    public async Task Merging_closes_the_source_and_moves_waiting_and_indexed_items_to_the_target()
    {
        // Source and target come from one queue type and differ only in their names.
        var type = new SharedQueueType { Id = Guid.NewGuid(), Name = "Invoices" };
        var source = await _store.Send(new CreateQueueCommand(new OpenSharedQueueConfiguration(type, "Old")));
        var target = await _store.Send(new CreateQueueCommand(new OpenSharedQueueConfiguration(type, "New")));
        var waiting = await item(source, "waiting.pdf");
        var indexed = await item(source, "done.pdf");
        // Dequeue and then index take the second item out of the waiting state, so the merge meets
        // one item of each kind.
        await _store.Send(new DequeueItemCommand(indexed));
        await _store.Send(new IndexItemCommand(indexed));
        await _store.Project();

        // The service and the repository it shares come from one scope, which is disposed before
        // the events are projected.
        using (var scope = _store.Services.CreateScope())
        {
            var services = scope.ServiceProvider;
            var repository = services.GetRequiredService<IFileStorageRepository>();
            await new QueueService(services.GetRequiredService<IndexingReadContext>(), new LegacyPageManagementService(new SettingsModel()),
                    new ItemService(services.GetRequiredService<IRepository<IDomainEvent>>()), repository,
                    services.GetRequiredService<IMediator>(), NullLogger<QueueService>.Instance, null!, new FileCreation(repository))
                .MergeQueues(source, target, CancellationToken.None);
        }
        await _store.Project();

        using var read = _store.Services.CreateScope();
        var model = read.ServiceProvider.GetRequiredService<IndexingReadContext>();
        Assert.Equal(QueueStatus.Closed, model.Queues.AsNoTracking().Single(q => q.Id == source).Status);
        // Items are keyed by id so each item's status can be looked up by name below; an item left
        // in the source would be absent and the lookup would throw.
        var moved = model.Items.AsNoTracking().Where(i => i.QueueId == target).ToDictionary(i => i.Id, i => i.Status);
        Assert.Equal(Status.Enqueued, moved[waiting]);
        Assert.Equal(Status.Indexed, moved[indexed]);
    }

    /// <summary>
    /// Stores a one-byte file, creates an item for it in the given queue and enqueues it, then
    /// returns the item id. Nothing is projected here, so callers project before reading.
    /// </summary>
    private async Task<Guid> item(Guid queue, string name)
    {
        var file = await _store.StoreFile(name, new byte[] { 1 });
        var item = await _store.Send(new CreateItemCommand("importer", queue, file, name, 1));
        await _store.Send(new EnqueueItemCommand(item));
        return item;
    }
}
