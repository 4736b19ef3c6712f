/*
 * Tests send fail, retry and skip requests straight to their MediatR handlers. Each handler is
 * built per call inside a fresh scope of the indexing store's services, with a fixed principal, a
 * settings model holding one RIA page with the Invoices shared queue, and a stub permission
 * service. The run helper creates a queue of that type, stores a file, creates, enqueues and
 * dequeues an item, and commits a processor run with one started stage, failed or not, through the
 * event repository. Because the read model changes only when the store projects, the tests project
 * after each request before reading the run back from IndexingReadContext.
 */
using System.Net;
using System.Security.Claims;
using System.Security.Principal;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.App.Indexing.API.Requests.Processing;
using PriraTor.WebApps.App.Indexing.API.Requests.Processing.Handlers;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Commands;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.Queue;
using PriraTor.WebApps.Indexing.Domain.ProcessorV2;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using DomainItem = PriraTor.WebApps.Indexing.Domain.Item.Item;
using Run = PriraTor.WebApps.Indexing.Domain.Aggregates.ProcessorV2.ProcessorV2;

namespace WebApps.Indexing.Tests.IndexingApi;

/// <summary>
/// The indexing API's fail, retry and skip requests for processing and pre-processing runs, through their handlers
/// on the app's SQLite stores and the page settings: fail and retry act only when the run's last stage has failed.
/// </summary>
public class ProcessorRequestsTests : IDisposable
{
    private readonly IndexingStore _store = new();
    private readonly SettingsModel _settings = new();
    /// <summary>
    /// Queues in the tests are created with a queue type carrying this queue's Id, which ties them
    /// to the page set up in the constructor.
    /// </summary>
    private readonly SharedQueue _invoices = new() { Name = "Invoices" };

    public ProcessorRequestsTests()
    {
        // The page is given no custom actions.
        var page = new RIAPage { Id = "idx", Name = "Indexing", Actions = Array.Empty<PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.CustomAction>() };
        page.Queues.Add(_invoices);
        _settings.AppPages.Add(page);
    }

    public void Dispose() => _store.Dispose();

    [Fact]
    public async Task A_run_whose_last_stage_failed_is_failed_and_one_still_running_is_a_conflict()
    {
        // Each call creates its own queue, so the failed run and the running run are separate.
        var (queue, failed) = await run(failLastStage: true);
        var (_, running) = await run(failLastStage: false);

        // On success the handler returns the Id of the run's queue.
        Assert.Equal(queue, await send(p => new FailProcessorRequestHandler(p.GetRequiredService<IMediator>(),
            p.GetRequiredService<IndexingReadContext>(), new LegacyPageManagementService(_settings), principal(), new Allowed()), new FailProcessorRequest(failed)));
        var conflict = await Assert.ThrowsAsync<HttpResponseException>(() => send(p => new FailProcessorRequestHandler(p.GetRequiredService<IMediator>(),
            p.GetRequiredService<IndexingReadContext>(), new LegacyPageManagementService(_settings), principal(), new Allowed()), new FailProcessorRequest(running)));
        // The fail request's effect reaches the read model only after this projection.
        await _store.Project();

        Assert.Equal((int)HttpStatusCode.Conflict, conflict.Status);
        Assert.Equal(Status.Failed, processor(failed).Status);
        Assert.Equal(Status.Running, processor(running).Status);
    }

    [Fact]
    public async Task Retrying_a_run_queues_its_failed_stage_again_and_one_still_running_is_a_conflict()
    {
        var (queue, failed) = await run(failLastStage: true);
        var (_, running) = await run(failLastStage: false);

        Assert.Equal(queue, await send(p => new RetryProcessorRequestHandler(p.GetRequiredService<IMediator>(),
            p.GetRequiredService<IndexingReadContext>(), new Allowed(), principal(), new LegacyPageManagementService(_settings)), new RetryProcessorRequest(failed)));
        var conflict = await Assert.ThrowsAsync<HttpResponseException>(() => send(p => new RetryProcessorRequestHandler(p.GetRequiredService<IMediator>(),
            p.GetRequiredService<IndexingReadContext>(), new Allowed(), principal(), new LegacyPageManagementService(_settings)), new RetryProcessorRequest(running)));
        await _store.Project();

        Assert.Equal((int)HttpStatusCode.Conflict, conflict.Status);
        // The failed stage is queued again; the running run's stage is left running.
        Assert.Equal(StageStatus.Queued, processor(failed).Stages.Single().Status);
        Assert.Equal(StageStatus.Running, processor(running).Stages.Single().Status);
    }

    [Fact]
    public async Task A_failed_run_is_not_retried_for_a_user_who_may_only_view_its_queue()
    {
        var (_, failed) = await run(failLastStage: true);

        // QueueViewer grants only queue view, so retrying is expected to be refused with 403.
        var refused = await Assert.ThrowsAsync<HttpResponseException>(() => send(p => new RetryProcessorRequestHandler(p.GetRequiredService<IMediator>(),
            p.GetRequiredService<IndexingReadContext>(), new QueueViewer(), principal(), new LegacyPageManagementService(_settings)), new RetryProcessorRequest(failed)));
        await _store.Project();

        Assert.Equal((int)HttpStatusCode.Forbidden, refused.Status);
        // The refused request must not have queued the failed stage again.
        Assert.NotEqual(StageStatus.Queued, processor(failed).Stages.Single().Status);
    }

    [Fact]
    public async Task A_cancelled_pre_processor_is_skipped_for_a_page_manager_only()
    {
        // Only one queue is created in this test, so a fixed name is enough here.
        var queue = await _store.Send(new CreateQueueCommand(new OpenSharedQueueConfiguration(new SharedQueueType { Id = _invoices.Id, Name = "Invoices" }, "Inbox")));
        var file = await _store.StoreFile("invoice.pdf", new byte[] { 1, 2, 3 });
        var item = await _store.Send(new CreateItemCommand("importer", queue, file, "invoice.pdf", 3));
        Guid preProcessor;
        using (var scope = _store.Services.CreateScope())
        {
            var repository = scope.ServiceProvider.GetRequiredService<IRepository<IDomainEvent>>();
            // The pre-processor is started and then cancelled on the aggregate, then committed
            // through the unit of work, so it is in the cancelled state the skip expects.
            var run = PriraTor.WebApps.Indexing.Domain.PreProcessor.PreProcessor.Create(item, null, queue);
            run.Start(Guid.NewGuid());
            run.Cancel();
            repository.Add(run);
            await repository.UnitOfWork.Commit(CancellationToken.None);
            preProcessor = run.Id;
        }
        // Projected so the skip handler finds the cancelled pre-processor in the read model.
        await _store.Project();

        // Builds the skip handler with the given permission stub, so one request can be tried as a
        // queue viewer and as a page manager.
        Task<Guid> skip(IPermissionsService authz) => send(p => new SkipPreProcessorHandler(p.GetRequiredService<IndexingReadContext>(),
            p.GetRequiredService<IMediator>(), new LegacyPageManagementService(_settings), authz, principal()), new SkipPreProcessorRequest(preProcessor));

        var refused = await Assert.ThrowsAsync<HttpResponseException>(() => skip(new QueueViewer()));
        // A queue viewer is expected to get 401 here, unlike the 403 of the retry test.
        Assert.Equal((int)HttpStatusCode.Unauthorized, refused.Status);
        Assert.Equal(queue, await skip(new Allowed()));
        await _store.Project();

        using var read = _store.Services.CreateScope();
        Assert.Equal(PriraTor.WebApps.Indexing.ReadModel.PreProcessing.Status.Skipped,
            read.ServiceProvider.GetRequiredService<IndexingReadContext>().PreProcessors.AsNoTracking().Single(p => p.Id == preProcessor).Status);
    }

    /// <summary>An item of the page's queue type taken into a run with one started stage, failed on request.</summary>
    private async Task<(Guid Queue, Guid Processor)> run(bool failLastStage)
    {
        // A Guid in the name gives each run its own queue when a test calls this twice.
        var queue = await _store.Send(new CreateQueueCommand(new OpenSharedQueueConfiguration(new SharedQueueType { Id = _invoices.Id, Name = "Invoices" }, "Inbox" + Guid.NewGuid())));
        var file = await _store.StoreFile("invoice.pdf", new byte[] { 1, 2, 3 });
        var item = await _store.Send(new CreateItemCommand("importer", queue, file, "invoice.pdf", 3));
        await _store.Send(new EnqueueItemCommand(item));
        using var scope = _store.Services.CreateScope();
        var repository = scope.ServiceProvider.GetRequiredService<IRepository<IDomainEvent>>();
        // The item is taken off its queue on the aggregate in the same scope, before the run is
        // created and committed.
        repository.Get<DomainItem>(item).Dequeue();
        var processor = Run.Run(item, Guid.NewGuid(), new ProcessorV2Payload(), "alice", queue);
        var stage = Guid.NewGuid();
        processor.QueueStage(stage);
        // Starting the stage yields the job that FailStage needs to fail that stage.
        var job = processor.StartStage(stage);
        if (failLastStage)
            processor.FailStage(stage, job);
        repository.Add(processor);
        await repository.UnitOfWork.Commit(CancellationToken.None);
        // Projected so the handlers, which read from IndexingReadContext, see the new run.
        await _store.Project();
        return (queue, processor.Id);
    }

    private async Task<Guid> send<TRequest>(Func<IServiceProvider, IRequestHandler<TRequest, Guid>> handler, TRequest request)
        where TRequest : IRequest<Guid>
    {
        // A new scope per request gives the handler fresh scoped services, which are disposed when
        // it returns.
        using var scope = _store.Services.CreateScope();
        return await handler(scope.ServiceProvider).Handle(request, CancellationToken.None);
    }

    private PriraTor.WebApps.Indexing.ReadModel.Dtos.ProcessorV2Dto processor(Guid id)
    {
        using var scope = _store.Services.CreateScope();
        // A fresh scope and no tracking make the read come from the projected tables; Include
        // loads the stages that the tests inspect.
        return scope.ServiceProvider.GetRequiredService<IndexingReadContext>().ProcessorsV2.AsNoTracking()
            .Include(p => p.Stages).Single(p => p.Id == id);
    }

    /// <summary>
    /// A non-empty authentication type makes the identity authenticated, and its name identifier is
    /// "mona".
    /// </summary>
    private static IPrincipal principal() =>
        new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.NameIdentifier, "mona") }, "test"));

    /// <summary>A user who may view every queue and manage no page.</summary>
    private class QueueViewer : IPermissionsService
    {
        /// <summary>
        /// Grants only the queue view operation, whatever the principal or resource.
        /// </summary>
        public bool Authorize(IPrincipal principal, string resource, string operation) => operation == IndexingOperations.Queue.View;

        /// <summary>
        /// No user is listed as authorised for anything.
        /// </summary>
        public IEnumerable<UserSummary> Authorized(string resource, string operation) => Enumerable.Empty<UserSummary>();
    }

    /// <summary>A page manager who may view every queue and manage every page.</summary>
    private class Allowed : IPermissionsService
    {
        /// <summary>
        /// Grants queue view and the page manage operation, matched by string equality.
        /// </summary>
        public bool Authorize(IPrincipal principal, string resource, string operation) =>
            operation == IndexingOperations.Queue.View || operation == "http://webapps.prirator.com/authorization/operations/indexing/page#manage";

        public IEnumerable<UserSummary> Authorized(string resource, string operation) => Enumerable.Empty<UserSummary>();
    }
}
