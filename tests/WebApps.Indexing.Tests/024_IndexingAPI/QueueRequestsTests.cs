/*
 * Exercises the indexing API's queue requests and the bulk action handler, using one store per
 * test. Each store's container gets a page-management service over a single page that holds the
 * Invoices queue type and the Approve action. It also gets a permission fake that only allows
 * viewing and closing queues, and a directory-based job log under the store's folder. Tests build
 * state through commands and through domain aggregates that apply changes in a repository scope,
 * then call Project before any request that reads. The helpers run and preRun produce processor
 * and pre-processor runs in chosen states, and read queries the read model in its own scope.
 */
using System.Security.Claims;
using System.Security.Principal;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Stages;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.App.Indexing.API.Requests;
using PriraTor.WebApps.App.Indexing.API.Requests.Processing;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Commands;
using PriraTor.WebApps.Indexing.Domain.Commands.Queue;
using PriraTor.WebApps.Indexing.Domain.PreProcessor;
using PriraTor.WebApps.Indexing.Domain.ProcessorV2;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Enums;
using PriraTor.WebApps.Indexing.Services;
using CustomAction = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.CustomAction;
using CustomActionStage = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.CustomActionStage;
using DomainItem = PriraTor.WebApps.Indexing.Domain.Item.Item;
using PreRun = PriraTor.WebApps.Indexing.Domain.PreProcessor.PreProcessor;
using Run = PriraTor.WebApps.Indexing.Domain.Aggregates.ProcessorV2.ProcessorV2;

namespace WebApps.Indexing.Tests.IndexingApi;

/// <summary>
/// The indexing API's queue close, queue run counts, processing summary, bulk action and failed-action details, sent
/// through the app's mediator as its controllers send them, on the app's SQLite stores, page settings and job logs.
/// </summary>
public class QueueRequestsTests : IDisposable
{
    private readonly IndexingStore _store;
    private readonly SettingsModel _settings = new();
    private readonly SharedQueue _invoices = new() { Name = "Invoices" };
    /// <summary>
    /// _rename is the only stage of _approve. Its Id and Alias are what the failed-action details
    /// are expected to report.
    /// </summary>
    private readonly CustomActionStage _rename = new RenameItemActionStage { Name = "Rename", Alias = "rename", NewName = "Invoice" };
    private readonly CustomAction _approve;
    /// <summary>
    /// Writes each job's log under a logs folder inside the store's folder. run uses it to log
    /// against the job of the stage it starts, and the failed-action details are expected to return
    /// that text.
    /// </summary>
    private readonly DirectoryJobLoggerFactory _logs;

    public QueueRequestsTests()
    {
        _approve = new CustomAction { Id = Guid.NewGuid(), Name = "Approve", Stages = new[] { _rename } };
        var page = new RIAPage { Id = "idx", Name = "Indexing", Actions = new[] { _approve } };
        page.Queues.Add(_invoices);
        _settings.AppPages.Add(page);
        var pages = new LegacyPageManagementService(_settings);
        // IJobLogRepository is registered as a factory that reads _logs when the service is
        // resolved, not when it is registered. _logs is still null at this point and is only
        // assigned below, once _store.Folder exists.
        _store = new IndexingStore(s => s
            .AddSingleton<IPageManagementService>(pages)
            .AddSingleton<IActionLocator>(new ActionLocator(pages))
            .AddSingleton<IPermissionsService>(new QueueManager())
            .AddSingleton<IPrincipal>(new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.NameIdentifier, "mona") }, "test")))
            .AddSingleton<IJobLogRepository>(_ => _logs)
            .AddMediatR(c => c.RegisterServicesFromAssembly(typeof(CloseQueue).Assembly)));
        var fileSystem = new System.IO.Abstractions.FileSystem();
        _logs = new DirectoryJobLoggerFactory(fileSystem.DirectoryInfo.FromDirectoryName(Path.Combine(_store.Folder, "logs")), fileSystem,
            new Serilog.Core.LoggingLevelSwitch());
    }

    public void Dispose() => _store.Dispose();

    [Fact]
    public async Task A_queue_closes_only_once_every_item_in_it_is_indexed()
    {
        var queue = await newQueue();
        var item = await newItem(queue);
        await _store.Project();

        // With the item still in the queue, the close fails with this exact message, so the
        // assertion also fixes the wording.
        var refused = await Assert.ThrowsAsync<InvalidOperationException>(() => _store.Send(new CloseQueue(queue)));
        Assert.Equal("Queue still contains items", refused.Message);

        // Dequeuing the item and marking it indexed on the aggregate is what the test expects to
        // let the close succeed after projection.
        await apply(repository => { var it = repository.Get<DomainItem>(item); it.Dequeue(); it.Indexed("mona"); });
        await _store.Project();
        await _store.Send(new CloseQueue(queue));
        // A second projection is needed before reading, because the Closed status is read from the
        // read model.
        await _store.Project();

        Assert.Equal(QueueStatus.Closed, read(r => r.Queues.Single(q => q.Id == queue)).Status);
    }

    [Fact]
    public async Task A_queues_counts_take_its_running_runs_and_its_failed_ones()
    {
        var queue = await newQueue();
        // Trace for this queue: the first run has a failed stage but keeps running, the second
        // runs cleanly, and the third fails as a whole, so processing expects 2 running and 1
        // error. Of the pre-runs, the one with a failed stage counts as an error and the other as
        // running, giving 1 and 1. The run on a second queue must not be counted here.
        await run(queue, failStage: true, failRun: false);
        await run(queue, failStage: false, failRun: false);
        await run(queue, failStage: true, failRun: true);
        await preRun(queue, fail: true);
        await preRun(queue, fail: false);
        await run(await newQueue(), failStage: true, failRun: false);
        await _store.Project();

        var processing = await _store.Send(new GetQueueProcessingDetailsRequest(queue));
        var preProcessing = await _store.Send(new GetQueuePreProcessingDetailsRequest(queue));

        Assert.Equal((2, 1), (processing.Running, processing.Errors));
        Assert.Equal((1, 1), (preProcessing.Running, preProcessing.Errors));
    }

    [Fact]
    public async Task The_processing_summary_pages_a_queues_runs_with_their_action_and_stage_names()
    {
        var queue = await newQueue();
        var first = await run(queue, failStage: false, failRun: false);
        var second = await run(queue, failStage: false, failRun: false);
        await _store.Project();

        // With two runs and a page size of 1, TotalProcessors is 2, TotalPages is 2 and one run
        // comes back. Which of the two is not asserted, so any ordering passes.
        var summary = await _store.Send(new ProcessingSummaryRequest(queue) { Page = 1, PageSize = 1 });

        Assert.Equal((2L, 2L, "Invoices"), (summary.TotalProcessors, summary.TotalPages, summary.Queue.Type.Name));
        var shown = Assert.Single(summary.Processors);
        Assert.Contains(shown.Id, new[] { first.Processor, second.Processor });
        // The run's Name is expected to be the item's file name. The stage's Type is expected to
        // be the processor-stage class name, not the settings stage class.
        Assert.Equal(("Approve", "invoice.pdf"), (shown.Action.Name, shown.Name));
        Assert.Equal(("Rename", "RenameItemProcessorStage"), (shown.Stages.Single().Name, shown.Stages.Single().Type));
    }

    [Fact]
    public async Task The_processing_summary_of_a_queue_whose_type_no_page_lists_has_no_type_and_no_page()
    {
        // The queue type id is new and listed on no page, so the summary still shows the queue and
        // its run but carries neither a type nor a page.
        var queue = await _store.Send(new CreateQueueCommand(new OpenSharedQueueConfiguration(new SharedQueueType { Id = Guid.NewGuid(), Name = "Old invoices" }, "Inbox")));
        var (_, processor) = await run(queue, failStage: false, failRun: false);
        await _store.Project();

        var summary = await _store.Send(new ProcessingSummaryRequest(queue) { Page = 1, PageSize = 10 });

        Assert.Equal((queue, processor), (summary.Queue.Id, Assert.Single(summary.Processors).Id));
        Assert.Null(summary.Queue.Type);
        Assert.Null(summary.Page);
    }

    [Fact]
    public async Task A_bulk_action_sent_without_frontend_results_starts_a_run_for_each_item()
    {
        var queue = await newQueue();
        var first = await newItem(queue);
        var second = await newItem(queue);
        await _store.Project();
        // A settings manager over files in the store's folder, with the test's pages copied into
        // its cache, is handed to CustomActionPermissionService below. The trailing null is passed
        // as given.
        var settings = new SettingsManager(Path.Combine(_store.Folder, "settings.xml"), Path.Combine(_store.Folder, "backups"), new System.IO.Abstractions.FileSystem(), null);
        settings.Cached.AppPages.AddRange(_settings.AppPages);

        Dictionary<Guid, Guid?> runs;
        using (var scope = _store.Services.CreateScope())
        {
            var services = scope.ServiceProvider;
            // Bulk runs of an action are for administrators unless the action says otherwise.
            var user = new ClaimsPrincipal(new ClaimsIdentity(new[]
            {
                new Claim(ClaimTypes.NameIdentifier, "admin"), new Claim(ClaimTypes.Role, "http://norvetra.prirator.com.au/security/roles/administrator")
            }, "test"));
            var authz = services.GetRequiredService<IPermissionsService>();
            // The handler is built by hand instead of being sent through the mediator, so that it
            // runs as this administrator principal rather than the one registered in the
            // container. Its other dependencies come from the scope, and the session accessor
            // wraps a fresh HttpContextAccessor with no current request.
            var handler = new BulkProcessItemsHandler(services.GetRequiredService<IndexingReadContext>(), services.GetRequiredService<IMediator>(), user,
                services.GetRequiredService<IPageManagementService>(), authz, new CustomActionPermissionService(authz, user, settings),
                services.GetRequiredService<PriraTor.WebApps.FileManagement.IFileStorageRepository>(),
                new PriraTor.WebApps.Session.ContextSessionAccessor(new Microsoft.AspNetCore.Http.HttpContextAccessor(), null));
            // As the API's bulk route receives it when the action asks the user nothing: no frontend results.
            runs = await handler.Handle(new BulkProcessItems(queue, new PriraTor.WebApps.App.Indexing.API.Models.BulkProcessItemsRequest
            {
                Items = new[] { first, second }, Action = new PriraTor.WebApps.App.Indexing.API.Models.ActionPayload { Id = _approve.Id }
            }), CancellationToken.None);
        }
        // Projected before the final check, because that check reads the runs from the read
        // model's ProcessorsV2.
        await _store.Project();

        Assert.Equal(new[] { first, second }.OrderBy(g => g), runs.Keys.OrderBy(g => g));
        Assert.All(runs.Values, run => Assert.NotNull(run));
        // Comparing the item ids of the Approve runs with both items confirms that one run was
        // recorded per item, not just that non-null ids came back.
        Assert.Equal(new[] { first, second }.OrderBy(g => g),
            read(r => r.ProcessorsV2.Where(p => p.ActionId == _approve.Id).Select(p => p.Item.Id).ToList()).OrderBy(g => g));
    }

    [Fact]
    public async Task An_items_failed_action_is_told_with_its_failed_stage_and_the_stage_jobs_log()
    {
        // Only the first run fails as a whole and gets a log line. The second has a failed stage
        // but keeps running, and its item is expected to have no failed-action details at all,
        // only null.
        var (item, processor) = await run(await newQueue(), failStage: true, failRun: true, log: "Rename refused: name taken");
        var (running, _) = await run(await newQueue(), failStage: true, failRun: false);
        await _store.Project();

        var failed = await _store.Send(new ItemFailedActionDetailsRequest(item));

        Assert.Equal((_approve.Id, "Approve", processor), (failed.ActionId, failed.ActionName, failed.ProcessorId));
        Assert.Equal((_rename.Id, "rename", "RenameItemProcessorStage"), (failed.StageId, failed.StageAlias, failed.StageType));
        // Contains is used because only the logged message text is fixed, not the full log
        // content.
        Assert.Contains("Rename refused: name taken", failed.ErrorLog);
        Assert.Null(await _store.Send(new ItemFailedActionDetailsRequest(running)));
    }

    /// <summary>
    /// Each call gets a distinct name, so the queues a test opens never share one. All of them use
    /// the Invoices type listed on the page.
    /// </summary>
    private Task<Guid> newQueue() =>
        _store.Send(new CreateQueueCommand(new OpenSharedQueueConfiguration(new SharedQueueType { Id = _invoices.Id, Name = "Invoices" }, "Inbox" + Guid.NewGuid())));

    private async Task<Guid> newItem(Guid queue)
    {
        // Three bytes, matching the size 3 passed with the item. The item is enqueued before it is
        // returned, so every helper-made item starts in its queue.
        var file = await _store.StoreFile("invoice.pdf", new byte[] { 1, 2, 3 });
        var item = await _store.Send(new CreateItemCommand("importer", queue, file, "invoice.pdf", 3));
        await _store.Send(new EnqueueItemCommand(item));
        return item;
    }

    /// <summary>An item taken into a run of the Approve action whose rename stage started, failed on request.</summary>
    private async Task<(Guid Item, Guid Processor)> run(Guid queue, bool failStage, bool failRun, string log = null)
    {
        var item = await newItem(queue);
        // Set inside the apply callback, which runs before apply awaits the commit, so it holds
        // the run id by the time this method returns.
        Guid processor = default;
        await apply(repository =>
        {
            // The item is taken out of its queue before the run starts on it, in the same unit of
            // work.
            repository.Get<DomainItem>(item).Dequeue();
            var run = Run.Run(item, _approve.Id, new ProcessorV2Payload(), "alice", queue);
            run.QueueStage(_rename.Id);
            // StartStage returns the job id that the log, the stage failure and later the
            // failed-action details all refer to.
            var job = run.StartStage(_rename.Id);
            if (log != null)
            {
                // The log provider is disposed at the end of this block, before the stage is
                // failed.
                using var provider = _logs.ForJob(job);
                provider.CreateLogger("stage").LogError(log);
            }
            // failStage alone leaves the run running. failRun also fails the run as a whole, which
            // is what the counts and failed-action details treat as an error.
            if (failStage)
                run.FailStage(_rename.Id, job);
            if (failRun)
                run.Fail();
            // The new run is added to the repository, and apply commits it together with the
            // item's dequeue.
            repository.Add(run);
            processor = run.Id;
        });
        return (item, processor);
    }

    private async Task preRun(Guid queue, bool fail)
    {
        var item = await newItem(queue);
        await apply(repository =>
        {
            // The stage and job ids are fresh guids. Without fail the stage stays started, which
            // the counts test expects to count as running, while a Failed job result counts as an
            // error.
            var run = PreRun.Create(item, null, queue);
            var stage = Guid.NewGuid();
            run.Start(stage);
            var job = Guid.NewGuid();
            run.StartStage(stage, job);
            if (fail)
                run.FinishStage(new PreProcessorJobResult { StageId = stage, JobId = job, Status = JobResultStatus.Failed });
            repository.Add(run);
        });
    }

    /// <summary>
    /// Each change gets its own scope and repository and commits once after the callback returns.
    /// The read side sees none of it until Project runs.
    /// </summary>
    private async Task apply(Action<IRepository<IDomainEvent>> change)
    {
        using var scope = _store.Services.CreateScope();
        var repository = scope.ServiceProvider.GetRequiredService<IRepository<IDomainEvent>>();
        change(repository);
        await repository.UnitOfWork.Commit(CancellationToken.None);
    }

    /// <summary>
    /// The context is disposed with the scope, so the query must materialise its result inside the
    /// callback, as the tests do with Single and ToList.
    /// </summary>
    private T read<T>(Func<IndexingReadContext, T> query)
    {
        using var scope = _store.Services.CreateScope();
        return query(scope.ServiceProvider.GetRequiredService<IndexingReadContext>());
    }

    /// <summary>A user who may view and close every queue.</summary>
    private class QueueManager : IPermissionsService
    {
        /// <summary>
        /// Allows viewing and closing of any queue for any principal and refuses every other
        /// operation.
        /// </summary>
        public bool Authorize(IPrincipal principal, string resource, string operation) =>
            operation == IndexingOperations.Queue.View || operation == IndexingOperations.Queue.Close;

        public IEnumerable<UserSummary> Authorized(string resource, string operation) => Enumerable.Empty<UserSummary>();
    }
}
