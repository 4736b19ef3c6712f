/*
 * Builds a pre-processor run that failed at its one stage, then sends the log and retry requests
 * through the app's mediator. failedRun creates an indexing page with one shared queue type, waits
 * for its queue in the read model, stores an item and a pre-processor whose stage job logged
 * "export refused" and failed, and waits until the read model shows that failed stage. The tests
 * then check the event stream of the run: a StageQueued for the stage after its StageFailed when
 * the administrator retries, none when the clerk does.
 */
using System.Security.Claims;
using Autofac;
using MediatR;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.App.Indexing.API.Requests.Processing;
using PriraTor.WebApps.Authentication;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing;
using PriraTor.WebApps.Indexing.Domain.PreProcessor;
using PriraTor.WebApps.Indexing.Domain.PreProcessor.Events;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.Services;
using Item = PriraTor.WebApps.Indexing.Domain.Item.Item;
using PreProcessor = PriraTor.WebApps.Indexing.Domain.PreProcessor.PreProcessor;
using StageStatus = PriraTor.WebApps.Indexing.ReadModel.PreProcessing.StageStatus;

namespace WebApps.Web.Tests;

/// <summary>
/// The indexing API's pre-processor log and retry on the started app: the controllers' requests go through the app's
/// mediator to the handlers the app registers for them (024's log view over the app's job logs, 089's retry, which
/// queues the run's failed stage again).
/// </summary>
[Collection("Web app")]
public class PreProcessorRetryTests(WebApp app)
{
    [Fact]
    public async Task A_failed_pre_processor_shows_its_log_and_is_retried_at_its_failed_stage()
    {
        var (queueId, run, stage) = await failedRun("retry-invoices");

        await using (var scope = RunUsers.AdminScope(app))
        {
            using (var log = await scope.Resolve<IMediator>().Send(new ViewPreProcessorLogRequest(run)))
                Assert.Contains("export refused", System.Text.Encoding.UTF8.GetString(log.Stream.ToArray()));
            // The retry answers with the queue of the run's item, which failedRun returned as
            // queueId.
            Assert.Equal(queueId, await scope.Resolve<IMediator>().Send(new RetryPreProcessorRequest(run)));
        }

        var events = root.Resolve<IEventStorage<IDomainEvent>>().GetEvents(run).ToList();
        // Only events after the StageFailed are searched, so an earlier event of the stage cannot
        // pass the check; FindIndex gives -1 when there is none, which the next assert rules out.
        var failed = events.FindIndex(e => e is StageFailed f && f.StageId == stage);
        Assert.True(failed >= 0);
        Assert.Contains(events.Skip(failed + 1), e => e is StageQueued q && q.StageId == stage);
    }

    [Fact]
    public async Task A_failed_pre_processor_is_not_retried_for_a_user_who_may_view_its_queue_but_not_manage_its_page()
    {
        await RunUsers.Ensure(app, "retry-clerk", "Clerk-Pass-1");
        // The clerk is one of the page's allowed users with User permission, enough to view its
        // queue but not to manage the page.
        var (_, run, _) = await failedRun("retry-receipts", new AllowedUsers { UserName = "retry-clerk", Permission = PermissionLevel.User });
        Assert.True(root.Resolve<IAuthenticationService>().TryValidateUser("retry-clerk", "Clerk-Pass-1", out var clerk));
        // The scope begun below runs the request for this clerk rather than for the administrator
        // of AdminScope.
        root.Resolve<IHttpContextAccessor>().HttpContext = new DefaultHttpContext { User = (ClaimsPrincipal)clerk };

        await using (var scope = root.BeginLifetimeScope())
            await Assert.ThrowsAsync<InvalidOperationException>(() => scope.Resolve<IMediator>().Send(new RetryPreProcessorRequest(run)));

        var events = root.Resolve<IEventStorage<IDomainEvent>>().GetEvents(run).ToList();
        // With no StageFailed, FindIndex gives -1 and Skip(0) checks the whole stream.
        Assert.DoesNotContain(events.Skip(events.FindIndex(e => e is StageFailed) + 1), e => e is StageQueued);
    }

    /// <summary>A run of an item in the queue of a new page (whose users are those given), failed at its one stage after
    /// logging "export refused".</summary>
    private async Task<(Guid Queue, Guid Run, Guid Stage)> failedRun(string pageId, params AllowedUsers[] users)
    {
        var typeId = Guid.NewGuid();
        await using (var scope = RunUsers.AdminScope(app))
        {
            var page = new RIAPage
            {
                Id = pageId, Name = pageId, Enabled = true, Actions = Array.Empty<CustomAction>(),
                Queues = { new PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.SharedQueue { Id = typeId, Name = "Inbox", Default = true } },
                DeleteId = Guid.NewGuid(), DownloadId = Guid.NewGuid(), ExceptionId = Guid.NewGuid(), RouteId = Guid.NewGuid(), SaveId = Guid.NewGuid(), SubmitId = Guid.NewGuid()
            };
            // The users are added before CreatePage, so the page is stored with them.
            page.Permissions.AllowedUsers.AddRange(users);
            scope.Resolve<IPageService>().CreatePage(page);
            await scope.Resolve<IQueueCreator>().EnsureQueuesCreatedForPage(pageId);
        }
        var queueId = Guid.Empty;
        await until(async () =>
        {
            await using var scope = root.BeginLifetimeScope();
            // FirstOrDefaultAsync gives Guid.Empty until the queue's row exists, which keeps until
            // polling.
            queueId = await scope.Resolve<IndexingReadContext>().Queues.Where(q => q.TypeId == typeId).Select(q => q.Id).FirstOrDefaultAsync();
            return queueId != Guid.Empty;
        }, "The page's queue never reached the read model");

        var stage = Guid.NewGuid();
        Guid run;
        await using (var scope = root.BeginLifetimeScope())
        {
            var repository = scope.Resolve<IRepository<IDomainEvent>>();
            var item = Item.Create(queueId, Guid.NewGuid(), "run-user", "scan.pdf", 10);
            var preProcessor = PreProcessor.Create(item.Id, null, queueId);
            preProcessor.Start(stage);
            // The job and its log line are written before the stage events, so that the log
            // request finds "export refused" under the job the stage names.
            var job = await scope.Resolve<IPreProcessingRepository>().CreateJob(preProcessor.Id, stage);
            await scope.Resolve<IPreProcessingRepository>().Log(job, "export refused");
            // StartStage ties the job to the stage, and FinishStage with Failed closes that stage
            // as failed.
            preProcessor.StartStage(stage, job);
            preProcessor.FinishStage(new PreProcessorJobResult { StageId = stage, JobId = job, Status = JobResultStatus.Failed });
            repository.Add(item);
            repository.Add(preProcessor);
            // One commit stores the item and its pre-processor together.
            await repository.UnitOfWork.Commit(CancellationToken.None);
            run = preProcessor.Id;
        }
        await until(async () =>
        {
            await using var scope = root.BeginLifetimeScope();
            // The wait also requires the run to be tied to the page's queue, so that the log and
            // retry requests find it through that queue.
            return await scope.Resolve<IndexingReadContext>().PreProcessors.Where(p => p.Id == run && p.Item.Queue.Id == queueId)
                .SelectMany(p => p.Stages).AnyAsync(s => s.Status == StageStatus.Failed);
        }, "The failed run never reached the read model");
        return (queueId, run, stage);
    }

    /// <summary>
    /// The host's root scope; each test begins its own child scopes from it.
    /// </summary>
    private ILifetimeScope root => app.Host.Services.GetRequiredService<ILifetimeScope>();


    private static async Task until(Func<Task<bool>> done, string failure)
    {
        // At most 300 checks 100 ms apart, about 30 seconds plus the time each check takes.
        for (var waited = 0; waited < 300; waited++)
        {
            if (await done())
                return;
            await Task.Delay(100);
        }
        // Reached only when no check came back true.
        Assert.Fail(failure);
    }
}
