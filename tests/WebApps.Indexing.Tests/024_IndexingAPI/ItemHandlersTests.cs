/*
 * Runs the item detail, item status and page deletion handlers against an IndexingStore that each
 * test fills through commands and domain aggregates, awaiting Project before every check. Each
 * helper opens its own DI scope and builds the handler with ActivatorUtilities, so the arguments
 * passed explicitly fill those constructor parameters and the rest come from the scope. Those
 * arguments are a fixed principal, a permissions stub, page settings or file services. The
 * constructor registers one page holding the Invoices shared queue. enqueuedItem reuses that
 * queue's Id for every queue it creates, so the items match the page that the handlers built on
 * _settings see.
 */
using System.Net;
using System.Security.Claims;
using System.Security.Principal;
using Microsoft.Extensions.DependencyInjection;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.App.Indexing.API.Model;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.App.Indexing.API.Requests;
using PriraTor.WebApps.App.Indexing.API.Requests.Handlers;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.FileManagement.ThumbnailGenerator;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Commands;
using PriraTor.WebApps.Indexing.Domain.Commands.Queue;
using PriraTor.WebApps.Indexing.Domain.PreProcessor;
using PriraTor.WebApps.Indexing.Domain.ProcessorV2;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Indexing.Utilities;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Seedwork.API.Mime;
using Claim = System.Security.Claims.Claim;
using DomainItem = PriraTor.WebApps.Indexing.Domain.Item.Item;
using ItemStatus = PriraTor.WebApps.App.Indexing.API.Models.ItemStatus;
using PreProcessorRun = PriraTor.WebApps.Indexing.Domain.PreProcessor.PreProcessor;
using Run = PriraTor.WebApps.Indexing.Domain.Aggregates.ProcessorV2.ProcessorV2;

namespace WebApps.Indexing.Tests.IndexingApi;

/// <summary>
/// The indexing API's item details, item status and page deletion, through their handlers on the app's SQLite stores
/// and the page settings.
/// </summary>
public class ItemHandlersTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each [Fact], so every test gets its own store, released in
    /// Dispose.
    /// </summary>
    private readonly IndexingStore _store = new();
    private readonly SettingsModel _settings = new();
    /// <summary>
    /// Its Id is the shared queue type of every queue enqueuedItem creates.
    /// </summary>
    private readonly SharedQueue _invoices = new() { Name = "Invoices" };

    public ItemHandlersTests()
    {
        // Actions is set to an empty array, so the page carries no custom actions in these tests.
        var page = new RIAPage { Id = "idx", Name = "Indexing", Actions = Array.Empty<PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.CustomAction>() };
        page.Queues.Add(_invoices);
        _settings.AppPages.Add(page);
    }

    public void Dispose() => _store.Dispose();

    [Fact]
    public async Task An_item_not_yet_indexed_is_found_and_an_indexed_one_only_when_asked_for()
    {
        // pdf(1) gives a one-page document. The handler is given a MimeMappingService, and the
        // expected type matches the .pdf name.
        var (_, item) = await enqueuedItem("invoice.pdf", pdf(1));

        var detail = await getItem(new GetItemRequest(item));
        Assert.Equal((item, ItemStatus.Enqueued), (detail.Id, detail.Status));
        Assert.Equal(("invoice.pdf", "application/pdf"), (detail.File.Name, detail.File.MimeType));

        // Taken out of its queue for indexing, it is still found.
        await _store.Send(new DequeueItemCommand(item));
        await _store.Project();
        Assert.Equal(ItemStatus.Dequeued, (await getItem(new GetItemRequest(item))).Status);

        // No command is used to reach the indexed state. Indexed is applied to the loaded
        // aggregate and committed through the scope's unit of work, then projected.
        using (var scope = _store.Services.CreateScope())
        {
            var repository = scope.ServiceProvider.GetRequiredService<IRepository<IDomainEvent>>();
            repository.Get<DomainItem>(item).Indexed("alice");
            await repository.UnitOfWork.Commit(CancellationToken.None);
        }
        await _store.Project();

        // After indexing, a plain request fails with 404, while the same request with AllowIndexed
        // = true returns the item.
        var missing = await Assert.ThrowsAsync<HttpResponseException>(() => getItem(new GetItemRequest(item)));
        Assert.Equal((int)HttpStatusCode.NotFound, missing.Status);
        Assert.Equal(ItemStatus.Indexed, (await getItem(new GetItemRequest(item) { AllowIndexed = true })).Status);
    }

    [Fact]
    public async Task A_processor_run_reports_its_state_and_its_item_under_the_stored_file_name()
    {
        var (queue, item) = await enqueuedItem("invoice.pdf", pdf(1));
        var stage = Guid.NewGuid();
        Guid processor;
        using (var scope = _store.Services.CreateScope())
        {
            var repository = scope.ServiceProvider.GetRequiredService<IRepository<IDomainEvent>>();
            // The dequeue and the new run share one unit of work, so a single Commit persists both
            // and the status below reads Dequeued.
            repository.Get<DomainItem>(item).Dequeue();
            var run = Run.Run(item, Guid.NewGuid(), new ProcessorV2Payload(), "alice", queue);
            // Queuing and then starting the one stage leaves it running, which the handler reports
            // as a Running processor with one Running stage.
            run.QueueStage(stage);
            run.StartStage(stage);
            repository.Add(run);
            await repository.UnitOfWork.Commit(CancellationToken.None);
            processor = run.Id;
        }
        await _store.Project();

        // The status is looked up by the run's Id together with the item's Id.
        var status = await itemStatus(new GetItemStatus(processor, item));

        Assert.Equal((item, "invoice.pdf", ItemStatus.Dequeued), (status.Item.Id, status.Item.Name, status.Item.Status));
        Assert.Equal(ItemProcessorStatus.Running, status.Processor.Status);
        Assert.Equal((stage, ItemProcessorStageStatus.Running), status.Processor.Stages.Select(s => (s.Id, s.Status)).Single());
    }

    [Fact]
    public async Task Without_a_processor_the_status_is_that_of_the_items_latest_pre_processor()
    {
        var (queue, item) = await enqueuedItem("invoice.pdf", pdf(1));
        var stage = Guid.NewGuid();
        var job = Guid.NewGuid();
        // The steps run on the new pre-processor before it is first saved, so the started stage is
        // committed together with its creation. The returned Id is used for the later step.
        var run = await preProcess(item, queue, p =>
        {
            p.Start(stage);
            p.StartStage(stage, job);
        });

        // Guid.Empty as the processor makes the handler report the item's pre-processor run
        // instead, as one stage named Pre Processors.
        var running = await itemStatus(new GetItemStatus(Guid.Empty, item));
        Assert.Equal(ItemProcessorStatus.Running, running.Processor.Status);
        Assert.Equal(("Pre Processors", ItemProcessorStageStatus.Running), running.Processor.Stages.Select(s => (s.Details.Name, s.Status)).Single());

        // The job's failed result is applied to the saved run, and both the stage and the overall
        // status turn Failed.
        await preProcess(run, p => p.FinishStage(new PreProcessorJobResult { StageId = stage, JobId = job, Status = JobResultStatus.Failed }));

        var failed = await itemStatus(new GetItemStatus(Guid.Empty, item));
        Assert.Equal(ItemProcessorStatus.Failed, failed.Processor.Status);
        Assert.Equal(ItemProcessorStageStatus.Failed, failed.Processor.Stages.Single().Status);
        // An item with no processor or pre-processor gives null rather than an error.
        Assert.Null(await itemStatus(new GetItemStatus(Guid.Empty, Guid.NewGuid())));
    }

    [Fact]
    public async Task Deleting_a_page_removes_it_from_the_stored_pdf_and_answers_the_page_before()
    {
        // Each page is told apart by its width: page n is 100 * n points wide.
        var (_, item) = await enqueuedItem("scan.pdf", pdf(3));
        // A one-byte text item shows that page deletion is refused with 400 for a file that isn't
        // a PDF.
        var (_, text) = await enqueuedItem("notes.txt", new byte[] { 65 });

        // Page numbers are passed as strings. Deleting page 2 of 3 leaves widths 100 and 300 and
        // answers page 1, the one before the deleted page.
        var response = await deletePages(new DeleteDocumentPageRequest(new[] { "2" }, item));

        Assert.Equal((item, 1), (response.ItemId, response.PageNumber));
        Assert.Equal(new[] { 100, 300 }, pageWidths(item));
        var refused = await Assert.ThrowsAsync<HttpResponseException>(() => deletePages(new DeleteDocumentPageRequest(new[] { "1" }, text)));
        Assert.Equal((int)HttpStatusCode.BadRequest, refused.Status);
    }

    /// <summary>
    /// Each call makes a new queue on the same shared queue type, with an Inbox name made unique by
    /// a new Guid. It then stores the content, creates the item with content.Length as its size,
    /// enqueues it and projects, so the item is visible to the handlers on return.
    /// </summary>
    private async Task<(Guid Queue, Guid Item)> enqueuedItem(string name, byte[] content)
    {
        var queue = await _store.Send(new CreateQueueCommand(new OpenSharedQueueConfiguration(new SharedQueueType { Id = _invoices.Id, Name = "Invoices" }, "Inbox" + Guid.NewGuid())));
        var file = await _store.StoreFile(name, content);
        var item = await _store.Send(new CreateItemCommand("importer", queue, file, name, content.Length));
        await _store.Send(new EnqueueItemCommand(item));
        await _store.Project();
        return (queue, item);
    }

    /// <summary>
    /// The handler gets QueueViewers, so only Queue.View is granted, and pages from _settings.
    /// </summary>
    private async Task<ItemDetail> getItem(GetItemRequest request)
    {
        using var scope = _store.Services.CreateScope();
        return await ActivatorUtilities.CreateInstance<GetItemRequestHandler>(scope.ServiceProvider, new QueueViewers(), principal(),
                new LegacyPageManagementService(_settings), (IMimeMappingService)new MimeMappingService())
            .Handle(request, CancellationToken.None);
    }

    private async Task<ItemProcessorStatusModel> itemStatus(GetItemStatus request)
    {
        using var scope = _store.Services.CreateScope();
        // GetItemStatusHandler's action locator is built over the same page settings as the other
        // handlers.
        return await ActivatorUtilities.CreateInstance<GetItemStatusHandler>(scope.ServiceProvider,
                (IActionLocator)new ActionLocator(new LegacyPageManagementService(_settings)))
            .Handle(request, CancellationToken.None);
    }

    /// <summary>
    /// Creates a pre-processor run for the item in the given queue and applies the steps. It then
    /// commits and projects.
    /// </summary>
    private async Task<Guid> preProcess(Guid item, Guid queue, Action<PreProcessorRun> steps)
    {
        var run = PreProcessorRun.Create(item, null, queue);
        steps(run);
        using var scope = _store.Services.CreateScope();
        var repository = scope.ServiceProvider.GetRequiredService<IRepository<IDomainEvent>>();
        repository.Add(run);
        await repository.UnitOfWork.Commit(CancellationToken.None);
        await _store.Project();
        return run.Id;
    }

    /// <summary>
    /// Loads a saved run by Id, applies the steps, commits and projects.
    /// </summary>
    private async Task preProcess(Guid run, Action<PreProcessorRun> steps)
    {
        using var scope = _store.Services.CreateScope();
        var repository = scope.ServiceProvider.GetRequiredService<IRepository<IDomainEvent>>();
        steps(repository.Get<PreProcessorRun>(run));
        await repository.UnitOfWork.Commit(CancellationToken.None);
        await _store.Project();
    }

    /// <summary>
    /// The handler gets a real file system and the PDF utility over it, working on the stored file.
    /// The thumbnail dispatcher has no generators.
    /// </summary>
    private async Task<DeleteDocumentPageResponse> deletePages(DeleteDocumentPageRequest request)
    {
        using var scope = _store.Services.CreateScope();
        var fileSystem = new System.IO.Abstractions.FileSystem();
        return await ActivatorUtilities.CreateInstance<DeleteDocumentPageRequestHandler>(scope.ServiceProvider, principal(),
                (IPermissionsService)new QueueViewers(), (System.IO.Abstractions.IFileSystem)fileSystem,
                (IPdfDocumentUtility)new AsposePdfDocumentUtility(fileSystem),
                new ThumbnailDispatcher(Array.Empty<IThumbnailGenerator>(), fileSystem, null!))
            .Handle(request, CancellationToken.None);
    }

    /// <summary>
    /// Reads the item's current FileId from its aggregate, opens that file from storage and returns
    /// each page's width rounded to whole points. For example, pdf(3) with page 2 deleted gives
    /// [100, 300].
    /// </summary>
    private int[] pageWidths(Guid item)
    {
        using var scope = _store.Services.CreateScope();
        var file = scope.ServiceProvider.GetRequiredService<IRepository<IDomainEvent>>().Get<DomainItem>(item).FileId;
        using var content = scope.ServiceProvider.GetRequiredService<IFileStorageRepository>().Get(file).Subject.Open();
        // Import mode is enough to read page sizes.
        using var document = PdfReader.Open(content, PdfDocumentOpenMode.Import);
        return document.Pages.Cast<PdfPage>().Select(p => (int)Math.Round(p.Width.Point)).ToArray();
    }

    /// <summary>
    /// Builds a PDF in memory in which page i, counting from 1, is 100 * i points wide, so pdf(3)
    /// gives widths 100, 200 and 300.
    /// </summary>
    private static byte[] pdf(int pages)
    {
        using var document = new PdfDocument();
        for (var i = 1; i <= pages; i++)
            document.AddPage().Width = PdfSharp.Drawing.XUnit.FromPoint(100 * i);
        using var stream = new MemoryStream();
        // Passing false for closeStream leaves the MemoryStream open so ToArray can read it
        // afterwards.
        document.Save(stream, false);
        return stream.ToArray();
    }

    /// <summary>
    /// A non-empty authentication type makes the identity authenticated. Its only claim is the
    /// NameIdentifier.
    /// </summary>
    private static IPrincipal principal() =>
        new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.NameIdentifier, "alice") }, "test"));

    private class QueueViewers : IPermissionsService
    {
        /// <summary>
        /// Any principal on any resource is granted Queue.View, and every other operation is
        /// refused.
        /// </summary>
        public bool Authorize(IPrincipal principal, string resource, string operation) => operation == IndexingOperations.Queue.View;

        /// <summary>
        /// Returns no users for any resource or operation.
        /// </summary>
        public IEnumerable<UserSummary> Authorized(string resource, string operation) => Enumerable.Empty<UserSummary>();
    }
}
