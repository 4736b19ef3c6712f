/*
 * Creates an item and a pre-processor run for it, then drives the run through its stages. For each
 * stage attempt it first writes a job log through IPreProcessingRepository, then records the
 * attempt on the run. The run's events are saved through the event repository and projected. The
 * log handler is then called twice, once with a stub that denies everything and once with one that
 * allows only queue view. The run is OCR succeeding into export, export failing, a retry, and
 * export failing again. So the expected log has one section per stage, with the first export log
 * replaced by the newer one.
 */
using System.Security.Claims;
using System.Security.Principal;
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.App.Indexing.API.Requests.Processing;
using PriraTor.WebApps.App.Indexing.API.Requests.Processing.Handlers;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing;
using PriraTor.WebApps.Indexing.Commands;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.Queue;
using PriraTor.WebApps.Indexing.Domain.PreProcessor;
using PriraTor.WebApps.Indexing.ReadModel;
using PreProcessor = PriraTor.WebApps.Indexing.Domain.PreProcessor.PreProcessor;

namespace WebApps.Indexing.Tests.IndexingApi;

/// <summary>
/// The indexing API's pre-processor log request through its handler on the app's SQLite stores and the job logs the
/// pre-processing stages write: each stage's newest job log, in the order the stages finished.
/// </summary>
public class PreProcessorLogRequestTests : IDisposable
{
    /// <summary>
    /// A new store for each test instance, released by Dispose.
    /// </summary>
    private readonly IndexingStore _store = new();

    public void Dispose() => _store.Dispose();

    [Fact]
    public async Task A_failed_run_shows_the_newest_log_of_each_stage_to_a_queue_viewer_only()
    {
        var queue = await _store.Send(new CreateQueueCommand(new OpenSharedQueueConfiguration(new SharedQueueType { Id = Guid.NewGuid(), Name = "Invoices" }, "Inbox")));
        var file = await _store.StoreFile("invoice.pdf", new byte[] { 1, 2, 3 });
        var item = await _store.Send(new CreateItemCommand("importer", queue, file, "invoice.pdf", 3));
        // Taken from the root provider, not a scope, so the same repository instance writes the
        // logs and is later passed to the handler.
        var logs = _store.Services.GetRequiredService<IPreProcessingRepository>();
        var ocr = Guid.NewGuid();
        var export = Guid.NewGuid();
        Guid run;
        using (var scope = _store.Services.CreateScope())
        {
            var repository = scope.ServiceProvider.GetRequiredService<IRepository<IDomainEvent>>();
            // The run is created for the item and queue, with the second argument left null, and
            // then started at the ocr stage.
            var preProcessor = PreProcessor.Create(item, null, queue);
            preProcessor.Start(ocr);
            // Creates the job log before StartStage so the job id exists when the run refers to
            // it. FinishStage then records the status and the stage to go to next, if any.
            async Task job(Guid stage, JobResultStatus status, Guid? next, string message)
            {
                // The job belongs to the run's Id and to the given stage.
                var id = await logs.CreateJob(preProcessor.Id, stage);
                await logs.Log(id, message);
                preProcessor.StartStage(stage, id);
                preProcessor.FinishStage(new PreProcessorJobResult { StageId = stage, JobId = id, Status = status, NextStage = next });
            }
            // Success with NextStage export moves the run on to the export stage.
            await job(ocr, JobResultStatus.Successful, export, "ocr read 3 pages");
            await job(export, JobResultStatus.Failed, null, "export refused");
            // The retry comes after the failed export; the second export attempt below gets a new
            // job id and its own log.
            preProcessor.Retry();
            await job(export, JobResultStatus.Failed, null, "export refused again");
            // Add and Commit save the run's events through the scoped unit of work before the
            // scope is disposed.
            repository.Add(preProcessor);
            await repository.UnitOfWork.Commit(CancellationToken.None);
            run = preProcessor.Id;
        }
        // The handler reads the run from the read model, so it is projected first.
        await _store.Project();

        // Each call opens its own scope for the read context. The log repository and the caller
        // "mona" are the same for both calls.
        async Task<GetProcessorJobLogResponse> view(IPermissionsService permissions)
        {
            using var scope = _store.Services.CreateScope();
            return await new ViewPreProcessorLogRequestHandler(scope.ServiceProvider.GetRequiredService<IndexingReadContext>(), permissions,
                new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.NameIdentifier, "mona") }, "test")), logs)
                .Handle(new ViewPreProcessorLogRequest(run), CancellationToken.None);
        }

        // When every operation is denied, the handler throws InvalidOperationException rather than
        // returning an empty log.
        await Assert.ThrowsAsync<InvalidOperationException>(() => view(new Permissions(_ => false)));
        // The response is disposable, and the using disposes it at the end of the test. Queue view
        // alone is enough to read the log.
        using var log = await view(new Permissions(operation => operation == IndexingOperations.Queue.View));
        Assert.Equal(run, log.JobId);
        // Sections are numbered from 1 in the order the stages finished, and each line ends with
        // Environment.NewLine. Stage 2 shows only the newest export log, "export refused again".
        Assert.Equal($"### Stage 1 ###{Environment.NewLine}ocr read 3 pages{Environment.NewLine}### Stage 2 ###{Environment.NewLine}export refused again{Environment.NewLine}",
            Encoding.UTF8.GetString(log.Stream.ToArray()));
    }

    private class Permissions(Func<string, bool> allowed) : IPermissionsService
    {
        /// <summary>
        /// Ignores the principal and the resource and decides by the operation name alone.
        /// </summary>
        public bool Authorize(IPrincipal principal, string resource, string operation) => allowed(operation);

        public IEnumerable<UserSummary> Authorized(string resource, string operation) => Enumerable.Empty<UserSummary>();
    }
}
