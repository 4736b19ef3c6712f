/*
 * Runs the API handlers for item notes, split trees, merges and processor status against a fresh
 * IndexingStore per test. enqueuedItem creates a queue with a new shared queue type each time,
 * stores the file, creates and enqueues the item and projects. Changes made without commands go
 * through a scoped IRepository and a UnitOfWork commit, and Project is awaited before the
 * handlers, which read IndexingReadContext, are asked. Handlers are built by hand or with
 * ActivatorUtilities inside a scope disposed after the call.
 */
using System.Net;
using System.Security.Claims;
using System.Security.Principal;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.App.Indexing.API.Models;
using ItemStatus = PriraTor.WebApps.App.Indexing.API.Models.ItemStatus;
using PriraTor.WebApps.App.Indexing.API.Requests;
using PriraTor.WebApps.App.Indexing.API.Requests.Handlers;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.Queue;
using PriraTor.WebApps.Indexing.Commands;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using WebApps.Indexing.Tests.Import;
using Claim = System.Security.Claims.Claim;
using PriraTor.WebApps.Indexing.Domain.Aggregates.ProcessorV2;
using PriraTor.WebApps.Indexing.Domain.ProcessorV2;
using PriraTor.WebApps.App.Indexing.API.Model;
using DomainItem = PriraTor.WebApps.Indexing.Domain.Item.Item;

namespace WebApps.Indexing.Tests.IndexingApi;

/// <summary>
/// The indexing API's item requests brought back into the build (notes, split trees, merges), through their
/// handlers on the app's SQLite stores.
/// </summary>
public class ItemRequestsTests : IDisposable
{
    private readonly IndexingStore _store = new();

    public void Dispose() => _store.Dispose();

    [Fact]
    public async Task A_note_is_added_to_an_item_in_its_queue_and_refused_once_the_item_is_dequeued()
    {
        var (_, item) = await enqueuedItem("invoice.pdf", new byte[] { 1, 2, 3 });

        // The note is captured from the delegate passed to WhileProjecting and checked once that
        // call completes.
        ItemNote note = null;
        await _store.WhileProjecting(async () => note = await addNote(item, "Check the total"));
        Assert.Equal("Check the total", note.Message);
        Assert.Equal(ItemNotePriority.Warning, note.Priority);

        // Once the item is dequeued, the same user is refused with 403 rather than 404.
        await _store.Send(new DequeueItemCommand(item));
        await _store.Project();
        var refused = await Assert.ThrowsAsync<HttpResponseException>(() => addNote(item, "Too late"));
        Assert.Equal((int)HttpStatusCode.Forbidden, refused.Status);
    }

    [Fact]
    public async Task The_split_tree_starts_at_the_first_item_and_an_item_never_split_has_none()
    {
        // The parent gets two split children and the alone item none. splitFrom commits without
        // projecting, hence the single Project before querying.
        var (queue, parent) = await enqueuedItem("bundle.pdf", new byte[] { 1, 2, 3 });
        var (_, alone) = await enqueuedItem("single.pdf", new byte[] { 4 });
        var first = await splitFrom(parent, queue);
        var second = await splitFrom(parent, queue);
        await _store.Project();

        // The tree is asked for by a child's Id yet is rooted at the parent, with both children
        // listed. Their order isn't asserted, so both sides are sorted.
        var tree = await splits(first);

        Assert.Equal(parent, tree.ItemId);
        Assert.Equal("bundle.pdf", tree.ItemName);
        Assert.Equal(ItemStatus.Enqueued, tree.Status);
        Assert.Equal(new[] { first, second }.OrderBy(g => g), tree.Children.Select(c => c.ItemId).OrderBy(g => g));
        Assert.All(tree.Children, c => Assert.Equal(ItemStatus.Dequeued, c.Status));
        // An item never split and never split from gives null.
        Assert.Null(await splits(alone));
    }

    [Fact]
    public async Task Merging_pdf_items_makes_a_new_enqueued_item_with_all_their_pages()
    {
        // Two PDFs of 2 and 3 pages and a text item are offered for merging, with master's Id
        // passed as a string.
        var (queue, master) = await enqueuedItem("first.pdf", pdf(2));
        var (_, other) = await enqueuedItem("second.pdf", pdf(3));
        var (_, text) = await enqueuedItem("notes.txt", new byte[] { 65 });

        var merged = await send(new MergeItemsRequest(new[] { master, other, text }, master.ToString()));
        await _store.Project();

        // Only the two PDF Ids come back, in request order, so the text item is left out. Every
        // enqueuedItem call makes its own queue, so the merged item is the one in master's queue
        // matching none of the three Ids.
        Assert.Equal(new[] { master, other }, merged);
        using var scope = _store.Services.CreateScope();
        var read = scope.ServiceProvider.GetRequiredService<IndexingReadContext>();
        var created = read.Items.AsNoTracking().Include(i => i.File)
            .Single(i => i.QueueId == queue && i.Id != master && i.Id != other && i.Id != text);
        Assert.Equal(PriraTor.WebApps.Indexing.ReadModel.Enums.Status.Enqueued, created.Status);
        var file = scope.ServiceProvider.GetRequiredService<IFileStorageRepository>().Get(created.File.Id);
        using var content = file.Subject.Open();
        using var document = PdfReader.Open(content, PdfDocumentOpenMode.Import);
        // 2 + 3 pages gives 5.
        Assert.Equal(5, document.PageCount);
    }

    [Fact]
    public async Task A_processor_status_names_the_item_and_gives_each_stage_its_state()
    {
        var (queue, item) = await enqueuedItem("invoice.pdf", new byte[] { 1, 2, 3 });
        Guid processor, first = Guid.NewGuid(), second = Guid.NewGuid();
        using (var scope = _store.Services.CreateScope())
        {
            var repository = scope.ServiceProvider.GetRequiredService<IRepository<IDomainEvent>>();
            repository.Get<DomainItem>(item).Dequeue();
            var run = ProcessorV2.Run(item, Guid.NewGuid(), new ProcessorV2Payload(), "alice", queue);
            run.QueueStage(first);
            // The value StartStage returns is passed back to SucceedStage along with second. The
            // first stage ends Successful before the second is queued and started, which leaves
            // the run Running.
            run.SucceedStage(first, run.StartStage(first), second);
            run.QueueStage(second);
            run.StartStage(second);
            repository.Add(run);
            await repository.UnitOfWork.Commit(CancellationToken.None);
            processor = run.Id;
        }
        await _store.Project();

        // missing was never committed, and the handler maps it to null in the dictionary rather
        // than failing the whole call.
        var missing = Guid.NewGuid();
        Dictionary<Guid, ItemProcessorStatusModel> statuses;
        using (var scope = _store.Services.CreateScope())
            statuses = await ActivatorUtilities.CreateInstance<GetItemProcessorStatusHandler>(scope.ServiceProvider)
                .Handle(new GetItemProcessorStatus(new[] { processor, missing }), CancellationToken.None);

        Assert.Null(statuses[missing]);
        var status = statuses[processor];
        Assert.Equal(item, status.Item.Id);
        Assert.Equal("invoice.pdf", status.Item.Name);
        Assert.Equal(ItemStatus.Dequeued, status.Item.Status);
        Assert.Equal(ItemProcessorStatus.Running, status.Processor.Status);
        // Stages come highest state first: the finished one before the running one.
        Assert.Equal(new[] { (first, ItemProcessorStageStatus.Successful), (second, ItemProcessorStageStatus.Running) },
            status.Processor.Stages.Select(s => (s.Id, s.Status)));
    }

    private async Task<(Guid Queue, Guid Item)> enqueuedItem(string name, byte[] content)
    {
        // Every queue gets a new shared queue type Id, so these items belong to no configured
        // page.
        var queue = await _store.Send(new CreateQueueCommand(new OpenSharedQueueConfiguration(new SharedQueueType { Id = Guid.NewGuid(), Name = "Invoices" }, "Inbox")));
        var file = await _store.StoreFile(name, content);
        var item = await _store.Send(new CreateItemCommand("importer", queue, file, name, content.Length));
        await _store.Send(new EnqueueItemCommand(item));
        await _store.Project();
        return (queue, item);
    }

    private async Task<ItemNote> addNote(Guid item, string message)
    {
        using var scope = _store.Services.CreateScope();
        // The read context and mediator come from the same scope. Permissions and principal are
        // both for the one user, who may view queues.
        var handler = new AddNoteRequestHandler(scope.ServiceProvider.GetRequiredService<IndexingReadContext>(),
            new QueueViewers("alice"), principal("alice"), scope.ServiceProvider.GetRequiredService<IMediator>());
        return await handler.Handle(new AddNoteRequest(item, new ItemNote
        {
            Title = "Review", Message = message, Priority = ItemNotePriority.Warning,
            Metadata = Array.Empty<PriraTor.WebApps.API.Contracts.Shared.Metadata.MetadataItemModel>()
        }), CancellationToken.None);
    }

    /// <summary>Splits a new file off the item, as the split stage does.</summary>
    private async Task<Guid> splitFrom(Guid parent, Guid queue)
    {
        var file = await _store.StoreFile("part.pdf", new byte[] { 9 });
        using var scope = _store.Services.CreateScope();
        var repository = scope.ServiceProvider.GetRequiredService<IRepository<IDomainEvent>>();
        // SplitFrom makes a new item aggregate in the parent's queue with its own stored file, and
        // the split tree later ties it to the parent.
        var split = DomainItem.SplitFrom(parent, queue, file, "splitter");
        repository.Add(split);
        await repository.UnitOfWork.Commit(CancellationToken.None);
        return split.Id;
    }

    private async Task<ItemSplitModel> splits(Guid item)
    {
        using var scope = _store.Services.CreateScope();
        return await new GetItemSplitsRequestHandler(scope.ServiceProvider.GetRequiredService<IndexingReadContext>())
            .Handle(new GetItemSplitsRequest(item), CancellationToken.None);
    }

    /// <summary>Sends a request to the API's handler for it, as MediatR finds it in the API's assembly.</summary>
    private async Task<List<Guid>> send(MergeItemsRequest request)
    {
        using var scope = _store.Services.CreateScope();
        // Single requires exactly one concrete handler for the request in the assembly. None or
        // several make the test fail here.
        var handlerType = typeof(MergeItemsRequest).Assembly.GetTypes()
            .Single(t => !t.IsAbstract && typeof(IRequestHandler<MergeItemsRequest, List<Guid>>).IsAssignableFrom(t));
        var repository = scope.ServiceProvider.GetRequiredService<IFileStorageRepository>();
        // The principal and a FileCreation over the scope's file storage are supplied explicitly,
        // and other constructor parameters come from the scope.
        var handler = (IRequestHandler<MergeItemsRequest, List<Guid>>)ActivatorUtilities.CreateInstance(scope.ServiceProvider, handlerType,
            principal("alice"), new FileCreation(repository));
        return await handler.Handle(request, CancellationToken.None);
    }

    private static byte[] pdf(int pages)
    {
        using var document = new PdfDocument();
        // Pages keep their default size, as only the count matters here.
        for (var i = 0; i < pages; i++)
            document.AddPage();
        using var stream = new MemoryStream();
        document.Save(stream, false);
        return stream.ToArray();
    }

    private static IPrincipal principal(string user) =>
        new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.NameIdentifier, user), new Claim(ClaimTypes.Name, user) }, "test"));

    /// <summary>Lets the named users view every queue, and no one else anything.</summary>
    private class QueueViewers(params string[] users) : IPermissionsService
    {
        public bool Authorize(IPrincipal principal, string resource, string operation) =>
            operation == IndexingOperations.Queue.View && users.Contains(((ClaimsPrincipal)principal).FindFirst(ClaimTypes.NameIdentifier)?.Value);

        public IEnumerable<UserSummary> Authorized(string resource, string operation) => Enumerable.Empty<UserSummary>();
    }
}
