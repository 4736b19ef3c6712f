/*
 * Creates queues and items through IndexingStore commands, projects them, and queries
 * IndexingQueryService through IObserveeQueryService, using a scope's read context. Dependencies
 * that a test does not reach are passed as null. The first test indexes one of two items, so the
 * node counts only the other. The second lists the children of a queue-type observee, with a key
 * that is Base64 JSON naming the queue, and feeds a child's id back to GetNode.
 */
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Monitoring;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.Queue;
using PriraTor.WebApps.Indexing.Commands;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Monitoring.Query;
using PriraTor.WebApps.Monitoring.Query.Indexing;
using PriraTor.WebApps.Util.Encoding;

namespace WebApps.Indexing.Tests.MonitoringQuery;

/// <summary>
/// The monitoring query over the indexing read model (073), through its untyped face as the
/// monitoring API resolves it: a queue-scoped observee shows its queue with the items still in it
/// (an indexed item has left it).
/// </summary>
public class IndexingQueryServiceTests : IDisposable
{
    private readonly IndexingStore _store = new();

    public void Dispose() => _store.Dispose();

    [Fact]
    public async Task A_queue_observee_shows_the_queue_and_counts_the_items_not_yet_indexed()
    {
        var queue = await _store.Send(new CreateQueueCommand(new OpenSharedQueueConfiguration(new SharedQueueType { Id = Guid.NewGuid() }, "Inbox")));
        var waiting = await _store.Send(new CreateItemCommand("importer", queue, await _store.StoreFile("a.pdf", new byte[] { 1 }), "a.pdf", 1));
        var indexed = await _store.Send(new CreateItemCommand("importer", queue, await _store.StoreFile("b.pdf", new byte[] { 1 }), "b.pdf", 1));
        await _store.Send(new EnqueueItemCommand(waiting));
        await _store.Send(new EnqueueItemCommand(indexed));
        // The item is dequeued before it is indexed, which takes it out of the queue, so the count
        // below drops from two to one.
        await _store.Send(new DequeueItemCommand(indexed));
        await _store.Send(new PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2.IndexProcessedItemCommand(Guid.Empty, indexed, "alice"));
        await _store.Project();

        using var scope = _store.Services.CreateScope();
        IObserveeQueryService query = new IndexingQueryService(scope.ServiceProvider.GetRequiredService<IndexingReadContext>(),
            new EncodingHelper(), null, null);
        // The observee is picked by QueueId; the PageId is a random string.
        var node = await query.GetNode(new IndexingObservee { QueueId = queue, PageId = Guid.NewGuid().ToString() });

        // The name "Inbox" is the one given when the queue was created, and the count 1 is the
        // waiting item only.
        Assert.Equal(("Inbox", 1, true), (node.Name, node.Items, node.Exists));
        Assert.NotNull(node.Modified);
    }

    [Fact]
    public async Task A_queue_type_observee_opens_an_item_listed_in_one_of_its_queues_as_that_item()
    {
        var type = Guid.NewGuid();
        var queue = await _store.Send(new CreateQueueCommand(new OpenSharedQueueConfiguration(new SharedQueueType { Id = type }, "Inbox")));
        var item = await _store.Send(new CreateItemCommand("importer", queue, await _store.StoreFile("a.pdf", new byte[] { 1 }), "a.pdf", 1));
        await _store.Send(new EnqueueItemCommand(item));
        await _store.Project();

        using var scope = _store.Services.CreateScope();
        var encoding = new EncodingHelper();
        IObserveeQueryService query = new IndexingQueryService(scope.ServiceProvider.GetRequiredService<IndexingReadContext>(),
            encoding, null, scope.ServiceProvider.GetRequiredService<IFileStorageRepository>());
        var observee = new IndexingObservee { QueueTypeId = type, PageId = Guid.NewGuid().ToString() };
        // The key serialises the queue id in "D" format (hyphenated) under QueueId and
        // Base64-encodes it; the queue holds one item, so exactly one child is expected.
        var child = Assert.Single(await query.GetNodeChildren(observee, encoding.ToBase64(JsonConvert.SerializeObject(new { QueueId = queue.ToString("D") }))));

        // Passing the child's id to GetNode opens that item, whose node takes its name from the
        // stored file "a.pdf".
        var node = await query.GetNode(observee, child.Id);

        Assert.Equal(("a.pdf", child.Id), (node.Name, node.Id));
    }
}
