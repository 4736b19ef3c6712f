/*
 * Exercises the indexing item and queue requests against the started app, sending them through the
 * mediator of an administrator lifetime scope. Each check first makes its own indexing page with
 * two shared queue types over the administration HTTP API, then waits for the page's queues to
 * reach the read model. The page, queueOf, upload, statusIs and read helpers share one pattern: a
 * write goes through the mediator, and its outcome is awaited through WebApp.Until by querying
 * IndexingReadContext in a new lifetime scope each time, because the read model is filled
 * asynchronously. File contents are checked by reading the stored PDF back through the file
 * storage repository with PdfSharp.
 */
using Autofac;
using MediatR;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Routing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.App.Indexing.API.Requests;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.ReadModel;
using Status = PriraTor.WebApps.Indexing.ReadModel.Enums.Status;
using QueueStatus = PriraTor.WebApps.Indexing.ReadModel.Enums.QueueStatus;
using PreProcessingStatus = PriraTor.WebApps.Indexing.ReadModel.PreProcessing.Status;
using PriraTor.WebApps.App.Indexing.API.Models.Processing;
using PriraTor.WebApps.App.Indexing.API.Requests.Processing;

namespace WebApps.Web.Tests;

/// <summary>
/// The indexing API's item and queue requests on the started app, behind the licence filter, through the app's mediator
/// as the run's administrator: an uploaded item's detail, file and history, a queue's details, resume and reopen, a
/// merge of two items, a page rotated, a queue's pre-processing runs, the bulk pre-processor actions and the search
/// parameters.
/// </summary>
[Collection("Web app")]
public class IndexingItemRequestsTests(WebApp app)
{
    [Fact]
    public async Task An_uploaded_and_routed_item_answers_its_detail_its_file_and_its_history()
    {
        // page returns the two queue type ids, and queueOf then looks up the queue created for
        // each type.
        var (inbox, approved) = await page("items-invoices");
        var document = pdf(1);
        var item = await upload(inbox, "invoice.pdf", document);
        var approvedQueue = await queueOf(approved);
        await using (var scope = RunUsers.AdminScope(app))
        {
            // Taken out of its queue, as a user's claim and index submit take it, then routed.
            await scope.Resolve<IMediator>().Send(new DequeueItemCommand(item));
            await scope.Resolve<IMediator>().Send(new RouteItemCommand(item, approvedQueue) { UserId = "admin" });
        }
        // The route shows only once the read model has the item in the approved queue.
        await WebApp.Until(async () => await read(r => r.Items.AnyAsync(i => i.Id == item && i.QueueId == approvedQueue)), "The item was never routed");

        await using var request = RunUsers.AdminScope(app);
        var mediator = request.Resolve<IMediator>();
        var detail = await mediator.Send(new GetItemDetail(item));
        // The detail reports the id as a string, so the Guid is compared by its text.
        Assert.Equal((item.ToString(), "invoice.pdf"), (detail.Id, detail.Name));

        // GetItemFile needs the stored file's id together with the page, the queue and the item,
        // so the id is taken from the read model.
        var fileId = await read(r => r.Items.Where(i => i.Id == item).Select(i => i.File.Id).SingleAsync());
        var file = await mediator.Send(new GetItemFile("items-invoices", approvedQueue, item, fileId));
        // Written out as MVC writes the action's result.
        var http = new DefaultHttpContext { RequestServices = app.Host.Services, Response = { Body = new MemoryStream() } };
        await file.ExecuteResultAsync(new ActionContext(http, new RouteData(), new ActionDescriptor()));
        Assert.Equal("invoice.pdf", file.Name);
        // The written bytes must equal the uploaded PDF exactly, so the file is served unchanged.
        Assert.Equal(document, ((MemoryStream)http.Response.Body).ToArray());

        // The history is projected asynchronously as well; any event whose type contains Routed,
        // in any letter case, counts.
        await WebApp.Until(async () =>
        {
            await using var scope = RunUsers.AdminScope(app);
            var history = await scope.Resolve<IMediator>().Send(new GetItemHistoryRequest(item));
            return history.ItemId == item && history.Events.Any(e => e.Type.Contains("Routed", StringComparison.OrdinalIgnoreCase));
        }, "The item's history never showed its route");
    }

    [Fact]
    public async Task An_item_routed_to_a_queue_of_a_type_no_page_lists_is_routed_and_its_file_records_the_route()
    {
        var (inbox, _) = await page("items-unlisted");
        var item = await upload(inbox, "invoice.pdf", pdf(1));
        // The archive type is new and is not in the page's configuration, so no page lists it.
        var archiveType = Guid.NewGuid();
        Guid archive;
        await using (var scope = RunUsers.AdminScope(app))
        {
            var mediator = scope.Resolve<IMediator>();
            // The queue is created with the domain command directly, from a shared queue
            // configuration of that type, rather than through a page.
            archive = await mediator.Send(new PriraTor.WebApps.Indexing.Domain.Commands.Queue.CreateQueueCommand(new PriraTor.WebApps.Indexing.Commands.OpenSharedQueueConfiguration(
                new PriraTor.WebApps.Administration.Pages.Indexing.SharedQueueType { Id = archiveType, Name = "Archive" }, "Archive")));
            await mediator.Send(new DequeueItemCommand(item));
            await mediator.Send(new RouteItemCommand(item, archive) { UserId = "admin" });
        }

        await WebApp.Until(async () => await read(r => r.Items.AnyAsync(i => i.Id == item && i.QueueId == archive)), "The item was never routed");
        var fileId = await read(r => r.Items.Where(i => i.Id == item).Select(i => i.File.Id).SingleAsync());
        await WebApp.Until(async () =>
        {
            // The file history is read from a plain child scope of the root container, not from an
            // administrator scope.
            await using var scope = app.Host.Services.GetRequiredService<ILifetimeScope>().BeginLifetimeScope();
            // The stored file is cast to IBundle to reach its History, which must record both the
            // ItemRouted event and the namespaced Routed type.
            var history = ((PriraTor.WebApps.Bundle.IBundle)scope.Resolve<IFileStorageRepository>().Get(fileId)).History.Select(h => h.Type).ToList();
            return history.Contains("ItemRouted") && history.Contains("PriraTor.WebApps.Indexing.Routed");
        }, "The file's history never recorded the route");
    }

    [Fact]
    public async Task A_queue_created_through_the_API_answers_its_details_the_page_its_default_queue_and_the_queue_is_resumed_and_reopened()
    {
        var (inbox, _) = await page("queue-actions");
        var inboxQueue = await queueOf(inbox);
        await using var scope = RunUsers.AdminScope(app);
        var mediator = scope.Resolve<IMediator>();
        // A queue of the inbox type is created; a new queue must start with zero items and report
        // the page it belongs to.
        var created = await mediator.Send(new CreateQueue(new CreateQueueRequestModel { TypeId = inbox, Name = "Overflow" }));
        Assert.Equal(("Overflow", inbox, "queue-actions", 0L), (created.Name, created.Type.Id, created.Page.Id, created.Items));
        // The page's default queue (089's list page goes to it) is its default type's own.
        Assert.Equal(inboxQueue, await mediator.Send(new PriraTor.WebApps.Web.Requests.Apps.Indexing.GetDefaultQueue("queue-actions")));

        // Each status change is awaited in the read model before the next command, so suspend,
        // resume, close and reopen apply in order: Suspended then Open, Closed then Open.
        await mediator.Send(new SuspendQueue(created.Id));
        await statusIs(created.Id, QueueStatus.Suspended);
        await mediator.Send(new ResumeQueue(created.Id));
        await statusIs(created.Id, QueueStatus.Open);

        await mediator.Send(new CloseQueue(created.Id));
        await statusIs(created.Id, QueueStatus.Closed);
        await mediator.Send(new ReopenQueue(created.Id));
        await statusIs(created.Id, QueueStatus.Open);
    }

    [Fact]
    public async Task Two_items_merged_through_the_API_become_the_target_s_document_and_the_source_leaves_its_queue()
    {
        var (inbox, _) = await page("merge-invoices");
        // The target has two pages and the source three, so the merged document must have five.
        var target = await upload(inbox, "first.pdf", pdf(2));
        var source = await upload(inbox, "second.pdf", pdf(3));

        await using (var scope = RunUsers.AdminScope(app))
            await scope.Resolve<IMediator>().Send(new MergeItems(target, new MergeItemsPayload { Target = target, Sources = new[] { target, source } }));

        // The source's status is read once rather than polled.
        Assert.Equal(Status.Indexed, await read(r => r.Items.Where(i => i.Id == source).Select(i => i.Status).SingleAsync()));
        var fileId = await read(r => r.Items.Where(i => i.Id == target).Select(i => i.File.Id).SingleAsync());
        await using (var scope = app.Host.Services.GetRequiredService<ILifetimeScope>().BeginLifetimeScope())
        {
            // The target's stored content is opened in Import mode, which is enough to count its
            // pages.
            using var content = scope.Resolve<IFileStorageRepository>().Get(fileId).Subject.Open();
            using var document = PdfReader.Open(content, PdfDocumentOpenMode.Import);
            Assert.Equal(5, document.PageCount);
        }
    }

    [Fact]
    public async Task A_page_of_an_uploaded_PDF_is_rotated_in_its_file()
    {
        var (inbox, _) = await page("rotate-invoices");
        var item = await upload(inbox, "scan.pdf", pdf(2));

        await using (var scope = RunUsers.AdminScope(app))
            Assert.Equal(2, (await scope.Resolve<IMediator>().Send(new RotateDocumentPageRequest(new[] { "2" }, 90, item))).PageNumber);

        var fileId = await read(r => r.Items.Where(i => i.Id == item).Select(i => i.File.Id).SingleAsync());
        await using var files = app.Host.Services.GetRequiredService<ILifetimeScope>().BeginLifetimeScope();
        using var content = files.Resolve<IFileStorageRepository>().Get(fileId).Subject.Open();
        using var document = PdfReader.Open(content, PdfDocumentOpenMode.Import);
        // Only the named page is turned: page 1 keeps a rotation of 0 while page 2 has 90.
        Assert.Equal((0, 90), (document.Pages[0].Rotate, document.Pages[1].Rotate));
    }

    [Fact]
    public async Task A_queue_s_pre_processing_runs_and_the_search_parameters_of_its_page_are_listed()
    {
        // The extra JSON starts with a comma because page inserts it right after the queues array,
        // inside the page object.
        var (inbox, _) = await page("preprocessed-invoices",
            ""","preProcessing":{"stages":[{"name":"Rename","shortName":"summaryRename","processor":{"discriminator":"renameItem","newName":"Renamed"}}]}""");
        var item = await upload(inbox, "receipt.pdf", pdf(1));
        var queue = await queueOf(inbox);

        await using var scope = RunUsers.AdminScope(app);
        var mediator = scope.Resolve<IMediator>();
        var summary = await mediator.Send(new PreProcessingSummaryRequest(queue));
        // One configured stage gives the queue one pre-processor in total.
        Assert.Equal((queue, "preprocessed-invoices", 1L), (summary.Queue.Id, summary.Page.Id, summary.TotalPreProcessors));
        // The rename stage gives the single item its new name and keeps the extension, so
        // receipt.pdf becomes Renamed.pdf.
        Assert.Equal(("Renamed.pdf", item), (Assert.Single(summary.Items).Name, summary.Items.Single().Item.Id));

        var search = await mediator.Send(new SearchParameters());
        // The search subjects cover every page, so this page's subject is picked by its id and
        // must be a PageSubject.
        var subject = Assert.IsType<PageSubject>(Assert.Single(search.Subjects, s => s.Id == "preprocessed-invoices"));
        // Queues are listed by their type id as text, with the shared queue type.
        Assert.Contains(subject.Queues, q => q.Id == inbox.ToString() && q.QueueType == "shared");
        // The custom amount field that page configures appears as a metadata parameter.
        Assert.Contains(subject.Parameters, p => p.Type == "metadata" && p.Id == "amount");
    }

    [Fact]
    public async Task A_failed_pre_processor_is_cancelled_and_skipped_into_its_queue_by_the_bulk_actions()
    {
        var (inbox, _) = await page("bulk-skip-invoices", ""","preProcessing":{"stages":[{"name":"OCR","shortName":"bulkSkipOcr","processor":{"discriminator":"ocr"}}]}""");
        // queued is false because the item stops in pre-processing and does not reach Enqueued on
        // its own.
        var item = await upload(inbox, "scan.pdf", pdf(1), queued: false);
        // The OCR stage stops at the PDF engine's licence refusal.
        var run = Guid.Empty;
        // The run id is taken from the item's first failed pre-processor; Guid.Empty means none
        // has failed yet.
        await WebApp.Until(async () => (run = await read(r => r.PreProcessors.Where(p => p.Item.Id == item && p.Status == PreProcessingStatus.Failed)
            .Select(p => p.Id).FirstOrDefaultAsync())) != Guid.Empty, "The OCR stage never failed");

        // The cancel must show in the read model before Skip is sent, so the skip acts on a
        // cancelled run.
        await bulk(BulkPreProcessorAction.Cancel);
        await WebApp.Until(async () => await read(r => r.PreProcessors.AnyAsync(p => p.Id == run && p.Status == PreProcessingStatus.Cancelled)), "The bulk cancel was not handled");
        await bulk(BulkPreProcessorAction.Skip);
        // Skipping puts the item into its queue, which shows as the Enqueued status.
        await WebApp.Until(async () => await read(r => r.Items.AnyAsync(i => i.Id == item && i.Status == Status.Enqueued)), "The bulk skip never put the item in its queue");

        // Sends one bulk action for the captured run only, from a new administrator scope.
        async Task bulk(BulkPreProcessorAction action)
        {
            await using var scope = RunUsers.AdminScope(app);
            await scope.Resolve<IMediator>().Send(new BulkActionPreProcessorsRequest(new BulkActionPreProcessorsModel { Action = action, ProcessorIds = new() { run } }));
        }
    }

    /// <summary>An indexing page with two shared queue types, made by the run's administrator through the administration API, and its queues.</summary>
    private async Task<(Guid Inbox, Guid Approved)> page(string id, string more = "")
    {
        // The queue type ids are new on every call, so looking up a queue by type finds only this
        // page's queues.
        var (inbox, approved) = (Guid.NewGuid(), Guid.NewGuid());
        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
        {
            // With $$, double braces are holes and single braces stay JSON; more is inserted
            // before the page object's closing brace, so it must be empty or start with a comma.
            var created = await admin.PostAsync("/api/administration/apps/indexing/page", new StringContent($$"""
                {"id":"{{id}}","name":"{{id}}","fields":[{"type":"custom","id":"amount","name":"Amount"}],"queues":[{"id":"{{inbox}}","name":"Inbox","type":"shared","default":true},{"id":"{{approved}}","name":"Approved","type":"shared"}]{{more}}}
                """, System.Text.Encoding.UTF8, "application/json"));
            // If creation fails, the response body is shown as the assertion message.
            Assert.True(created.IsSuccessStatusCode, await created.Content.ReadAsStringAsync());
        }
        // Both queues must reach the read model before the page is used.
        await queueOf(inbox);
        await queueOf(approved);
        return (inbox, approved);
    }

    private async Task<Guid> queueOf(Guid type)
    {
        var queue = Guid.Empty;
        // FirstOrDefault gives Guid.Empty until a queue of that type is projected, and the wait
        // ends once it is.
        await WebApp.Until(async () => (queue = await read(r => r.Queues.Where(q => q.TypeId == type).Select(q => q.Id).FirstOrDefaultAsync())) != Guid.Empty,
            "The page's queue never reached the read model");
        return queue;
    }

    /// <summary>A document uploaded to the queue type by the API's upload request (the API's own, internal type), waiting in its queue.</summary>
    private async Task<Guid> upload(Guid type, string name, byte[] content, bool queued = true)
    {
        Guid item;
        await using (var scope = RunUsers.AdminScope(app))
        {
            // The upload request type is not public, so it is created by reflection from the
            // assembly that holds BulkProcessItems, with the upload model, a stream over the
            // content and the scope's user as its constructor arguments.
            var request = Activator.CreateInstance(typeof(BulkProcessItems).Assembly.GetType("PriraTor.WebApps.App.Indexing.API.Requests.UploadFileRequest", true)!,
                new PostCreateUploadRequestModel { Filename = name, Target = new UploadTarget { QueueTypeId = type } }, new MemoryStream(content),
                scope.Resolve<IHttpContextAccessor>().HttpContext!.User)!;
            // The response is cast to the upload response model, and its ItemId must have a value.
            item = ((UploadItemResponseModel)(await scope.Resolve<IMediator>().Send(request))!).ItemId!.Value;
        }
        // By default the helper waits until the item is Enqueued; callers passing false get the id
        // straight away.
        if (queued)
            await WebApp.Until(async () => await read(r => r.Items.AnyAsync(i => i.Id == item && i.Status == Status.Enqueued)), "The upload never reached its queue");
        return item;
    }

    private Task statusIs(Guid queue, QueueStatus status) =>
        WebApp.Until(async () => await read(r => r.Queues.AnyAsync(q => q.Id == queue && q.Status == status)), $"The queue never became {status}");

    /// <summary>
    /// Each query runs on an IndexingReadContext from a new lifetime scope that is disposed
    /// afterwards, so no context is reused across polls.
    /// </summary>
    private async Task<T> read<T>(Func<IndexingReadContext, Task<T>> query)
    {
        await using var scope = app.Host.Services.GetRequiredService<ILifetimeScope>().BeginLifetimeScope();
        return await query(scope.Resolve<IndexingReadContext>());
    }

    /// <summary>
    /// Builds a PDF of blank pages in memory; the page count is what the merge and rotate checks
    /// rely on.
    /// </summary>
    private static byte[] pdf(int pages)
    {
        using var document = new PdfDocument();
        for (var i = 0; i < pages; i++)
            document.AddPage();
        using var stream = new MemoryStream();
        // Passing false leaves the stream open, so its bytes can still be copied out.
        document.Save(stream, false);
        return stream.ToArray();
    }
}
