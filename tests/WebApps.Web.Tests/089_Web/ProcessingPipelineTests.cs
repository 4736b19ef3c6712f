/*
 * Follows one indexing item from upload, through a page's pre-processing stage into its queue, and
 * then through an action's stage. The page is created with a rename in both its pre-processing and
 * its action, and the test polls the read model until the queue exists. The upload is sent to the
 * mediator with the API's own request type, which is loaded by name and built by reflection.
 * Pre-processing is awaited by polling for the enqueued item and the renamed file. After the same
 * run is shown to be refused over HTTP, the action is started through the mediator. The run's
 * ProcessorV2 is polled until it succeeds, and then the file's name, the job's log and the file's
 * history are checked.
 */
using System.Net;
using System.Net.Http.Json;
using System.Security.Claims;
using Autofac;
using MediatR;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Stages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.App.Indexing.API.Requests;
using PriraTor.WebApps.Authentication;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.Services;
using ProcessorV2 = PriraTor.WebApps.Indexing.Domain.Aggregates.ProcessorV2.ProcessorV2;

namespace WebApps.Web.Tests;

/// <summary>
/// The indexing app's processing in the started app: an item uploaded to a page with a pre-processing stage is run
/// through it by the app's own coordinator and put in its queue, and an action run on it (as the indexing API sends it,
/// behind the licence filter) has its stage run by the app's scheduler, with the item's history and the job's log.
/// </summary>
[Collection("Web app")]
public class ProcessingPipelineTests(WebApp app)
{
    [Fact]
    public async Task An_uploaded_item_is_pre_processed_on_its_own_and_its_action_is_run_by_the_apps_scheduler()
    {
        // The queue's type id, the only handle the read model can be searched by.
        var typeId = Guid.NewGuid();
        // The action renames the document to "Actioned", after pre-processing has renamed it to
        // "PreProcessed".
        var action = new CustomAction
        {
            Id = Guid.NewGuid(), Name = "Finish",
            Stages = new CustomActionStage[] { new RenameItemActionStage { Name = "Rename", Alias = "rename", NewName = "Actioned" } }
        };
        await using (var scope = RunUsers.AdminScope(app))
        {
            var page = new RIAPage
            {
                Id = "pipeline-invoices", Name = "Pipeline invoices", Enabled = true, Actions = new[] { action },
                Queues = { new PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.SharedQueue { Id = typeId, Name = "Inbox", Default = true } },
                DeleteId = Guid.NewGuid(), DownloadId = Guid.NewGuid(), ExceptionId = Guid.NewGuid(), RouteId = Guid.NewGuid(), SaveId = Guid.NewGuid(), SubmitId = Guid.NewGuid()
            };
            // The pre-processing stage runs on every upload to this page, with no action needed.
            page.PreProcessing.Stages.Add(new PreProcessingStage { Name = "Rename", ShortName = "rename", Processor = new RenameItemPreProcessorStage { NewName = "PreProcessed" } });
            scope.Resolve<IPageService>().CreatePage(page);
            // The queue is created now but reaches the read model later, hence the poll below.
            await scope.Resolve<IQueueCreator>().EnsureQueuesCreatedForPage("pipeline-invoices");
        }
        var queueId = Guid.Empty;
        await WebApp.Until(async () =>
        {
            await using var scope = root.BeginLifetimeScope();
            queueId = await scope.Resolve<IndexingReadContext>().Queues.Where(q => q.TypeId == typeId).Select(q => q.Id).FirstOrDefaultAsync();
            // Guid.Empty, which FirstOrDefault returns while no row exists, means the queue has
            // not arrived yet.
            return queueId != Guid.Empty;
        }, "The page's queue never reached the read model");

        // The upload, as the API's upload action sends it (its request type is the API's own).
        Guid itemId, fileId;
        await using (var scope = RunUsers.AdminScope(app))
        {
            // The request type is found by its full name in the assembly of BulkProcessItems;
            // passing true makes a missing type throw here.
            var upload = typeof(BulkProcessItems).Assembly.GetType("PriraTor.WebApps.App.Indexing.API.Requests.UploadFileRequest", true)!;
            var payload = new PostCreateUploadRequestModel { Filename = "scan.pdf", Target = new UploadTarget { PageId = "pipeline-invoices" } };
            // The constructor takes the upload model, the file's content as a stream and the
            // current user.
            var request = Activator.CreateInstance(upload, payload, new MemoryStream(new byte[] { 37, 80, 68, 70 }), scope.Resolve<IHttpContextAccessor>().HttpContext!.User)!;
            // Send returns object for a request of a type not known at compile time, so the
            // response is cast.
            var uploaded = (UploadItemResponseModel)(await scope.Resolve<IMediator>().Send(request))!;
            Assert.True(uploaded.Success);
            itemId = uploaded.ItemId!.Value;
            // Include loads the item's file so its id can be read.
            fileId = (await scope.Resolve<IndexingReadContext>().Items.Include(i => i.File).SingleAsync(i => i.Id == itemId)).File.Id;
        }

        // Pre-processing runs on its own: the page's stage renames the document and the item reaches its queue.
        await WebApp.Until(async () =>
        {
            await using var scope = root.BeginLifetimeScope();
            var item = await scope.Resolve<IndexingReadContext>().Items.AsNoTracking().SingleAsync(i => i.Id == itemId);
            // The file keeps its extension: scan.pdf becomes PreProcessed.pdf.
            return item.Status == PriraTor.WebApps.Indexing.ReadModel.Enums.Status.Enqueued && item.QueueId == queueId
                && scope.Resolve<IFileStorageRepository>().Get(fileId).Subject.Name == "PreProcessed.pdf";
        }, "The item was never pre-processed into its queue");

        // Over HTTP the unlicensed app refuses the run; behind the licence the API's request starts it.
        var (client, _) = await RunUsers.Admin(app);
        using (client)
        {
            // The anonymous object is serialised as the JSON the indexing API takes: the items and
            // the action's id.
            var refused = await client.PostAsJsonAsync($"/api/indexing/queues/{queueId}/process/bulk", new { items = new[] { itemId }, action = new { id = action.Id } });
            // The app runs unlicensed, so the licence filter refuses the run with 403.
            Assert.Equal(HttpStatusCode.Forbidden, refused.StatusCode);
        }
        Guid run;
        await using (var scope = RunUsers.AdminScope(app))
        {
            var runs = await scope.Resolve<IMediator>().Send(new BulkProcessItems(queueId,
                new BulkProcessItemsRequest { Items = new[] { itemId }, Action = new ActionPayload { Id = action.Id, Frontend = Array.Empty<FrontendResult>() } }));
            // The result maps each item id to its run's id; Value throws if the item got no run.
            run = runs[itemId]!.Value;
        }

        // Set by the poll below and read after it.
        ProcessorV2 processor = null!;
        await WebApp.Until(async () =>
        {
            await using var scope = root.BeginLifetimeScope();
            // The processor aggregate is loaded untracked by its run id on every pass, so each
            // pass reflects the latest state.
            processor = scope.Resolve<IRepository<IDomainEvent>>().GetNoTracking<ProcessorV2>(run);
            return processor.Status == PriraTor.WebApps.Indexing.Domain.ProcessorV2.Status.Successful;
        }, "The action's run never ended");

        await using (var scope = root.BeginLifetimeScope())
        {
            // The action's rename also keeps the extension.
            Assert.Equal("Actioned.pdf", scope.Resolve<IFileStorageRepository>().Get(fileId).Subject.Name);
            using var log = new MemoryStream();
            // The action has one stage with one job; GetLog writes the job's log into the stream
            // and returns whether a log was found.
            Assert.True(await scope.Resolve<IJobLogRepository>().GetLog(processor.Stages.Single().Jobs.Single().JobId, log));
            // The action's rename stage is logged as RenameItemProcessorStage.
            Assert.Contains("Stage Type: RenameItemProcessorStage", System.Text.Encoding.UTF8.GetString(log.ToArray()));
        }
        await WebApp.Until(async () =>
        {
            await using var scope = root.BeginLifetimeScope();
            // History is read through IBundle and polled, since its entries can land after the
            // processor reports success.
            var history = ((IBundle)scope.Resolve<IFileStorageRepository>().Get(fileId)).History.Select(h => h.Type).ToList();
            // All four entries must be present; their order is not checked.
            return new[] { "IndexingPreProcessingStarted", "IndexingPreProcessingCompleted", "PriraTor.WebApps.Indexing.Action", "PriraTor.WebApps.Indexing.ProcessorCompleted" }
                .All(history.Contains);
        }, "The item's history never held its pre-processing and its action");
    }

    private ILifetimeScope root => app.Host.Services.GetRequiredService<ILifetimeScope>();
}
