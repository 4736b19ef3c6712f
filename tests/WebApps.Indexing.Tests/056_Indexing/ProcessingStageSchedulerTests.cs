/*
 * Tests the processing scheduler twice, each time against a ProcessorV2 run saved in the store
 * with its first stage queued. In both tests the scheduler gets the store's mediator and
 * repository from one scope, a page service holding a single action, a directory-based job logger
 * under the store's folder, and an Autofac container whose executor factory resolves stage
 * executors from it. The first test registers no rename executor, then polls the stored run until
 * the stage reads as skipped and checks the stage's next stage and its job log. The second test
 * registers an executor that blocks until it is cancelled, waits for it to start, and checks that
 * Shutdown cancels it and then completes.
 */
using Autofac;
using MediatR;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Stages;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Commands;
using PriraTor.WebApps.Indexing.Domain.Aggregates.ProcessorV2;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.Queue;
using PriraTor.WebApps.Indexing.Domain.ProcessorV2;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2;
using PriraTor.WebApps.Indexing.Services;
using CustomAction = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.CustomAction;
using DomainItem = PriraTor.WebApps.Indexing.Domain.Item.Item;

namespace WebApps.Indexing.Tests.Indexing;

/// <summary>
/// A processor stage run by the processing scheduler as the app joins it: the stage is started, its executor
/// is resolved (none is registered for it, so the no-op executor skips it), the job writes its own log, and
/// the result goes through the stage-result handler, which skips the stage and names the action's next one.
/// </summary>
public class ProcessingStageSchedulerTests : IDisposable
{
    private readonly IndexingStore _store = new();

    public void Dispose() => _store.Dispose();

    [Fact]
    public async Task A_scheduled_stage_without_an_executor_is_skipped_logged_and_hands_on_to_the_next_stage()
    {
        // Two stages in order make the first one's NextStage checkable; the second stage is never
        // run here.
        var first = new RenameItemActionStage { Name = "Rename", Alias = "rename", NewName = "x" };
        var second = new RenameItemActionStage { Name = "Again", Alias = "again", NewName = "y" };
        var action = new CustomAction { Id = Guid.NewGuid(), Name = "Approve", Stages = new PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.CustomActionStage[] { first, second } };
        var settings = new SettingsManager(Path.Combine(_store.Folder, "settings.xml"), Path.Combine(_store.Folder, "backups"), new System.IO.Abstractions.FileSystem(), null);
        // The action sits on a page in the settings, so both ActionLocator and the page service
        // can find it by id.
        settings.Cached.AppPages.Add(new RIAPage { Id = "idx", Name = "Invoices", Actions = new[] { action } });
        var pages = new LegacyPageManagementService(settings.Cached);

        var queue = await _store.Send(new CreateQueueCommand(new OpenSharedQueueConfiguration(new SharedQueueType { Id = Guid.NewGuid(), Name = "Invoices" })));
        var file = await _store.StoreFile("invoice.pdf", new byte[] { 1 });
        var item = await _store.Send(new CreateItemCommand("importer", queue, file, "invoice.pdf", 1));
        // Run starts a processor run for the item and action under the given user name. QueueStage
        // marks the first stage, and the run is saved before the scheduler sees it.
        var run = ProcessorV2.Run(item, action.Id, new ProcessorV2Payload(), "alice", queue);
        run.QueueStage(first.Id);
        using (var scope = _store.Services.CreateScope())
        {
            var repository = scope.ServiceProvider.GetRequiredService<IRepository<IDomainEvent>>();
            repository.Add(run);
            await repository.UnitOfWork.Commit(CancellationToken.None);
        }

        var builder = new ContainerBuilder();
        // Only the factory and the loggers are registered, so no executor for the rename stage can
        // be resolved from this container.
        builder.RegisterType<ResolvingExecutorFactory>().As<IExecutorFactory>();
        builder.RegisterGeneric(typeof(NullLogger<>)).As(typeof(ILogger<>));
        await using var container = builder.Build();
        // Logs go to a joblogs folder under the store's folder; this same factory reads the log
        // back at the end.
        var logs = new DirectoryJobLoggerFactory(new System.IO.Abstractions.FileSystem().DirectoryInfo.FromDirectoryName(Path.Combine(_store.Folder, "joblogs")),
            new System.IO.Abstractions.FileSystem(), new Serilog.Core.LoggingLevelSwitch());
        using var jobScope = _store.Services.CreateScope();
        var scheduler = new ProcessingStageScheduler(jobScope.ServiceProvider.GetRequiredService<IMediator>(), NullLogger<ProcessingStageScheduler>.Instance,
            logs, new ActionLocator(pages), jobScope.ServiceProvider.GetRequiredService<IRepository<IDomainEvent>>(), pages,
            new ConfigurationService(new ConfigurationBuilder().Build(), settings), container);

        // The stage's result is polled for below rather than awaited here.
        await scheduler.Schedule(run.Id, action.Id, first.Id);

        ProcessorStageV2 stage = null;
        // The loop runs at least once, because stage starts null. It ends once the first stage
        // reads as skipped, or after 100 tries at 50 ms.
        for (var i = 0; i < 100 && stage?.Status != StageStatus.Skipped; i++)
        {
            await Task.Delay(50);
            using var read = _store.Services.CreateScope();
            // Each try reads the run with GetNoTracking in a fresh scope, then picks the first
            // stage's record by StageId.
            stage = read.ServiceProvider.GetRequiredService<IRepository<IDomainEvent>>().GetNoTracking<ProcessorV2>(run.Id)
                .Stages.Single(s => s.StageId == first.Id);
        }
        Assert.Equal(StageStatus.Skipped, stage.Status);
        // NextStage names the action's second stage, so a skipped stage still hands on in the
        // action's order.
        Assert.Equal(second.Id, stage.NextStage);
        using var log = new MemoryStream();
        // Single fails the test unless the stage has exactly one job; GetLog copies that job's log
        // into the stream.
        Assert.True(await logs.GetLog(stage.Jobs.Single().JobId, log));
        // The log is decoded as UTF-8 and must contain the stage's name line.
        Assert.Contains("Stage Name: Rename", System.Text.Encoding.UTF8.GetString(log.ToArray()));
    }

    [Fact]
    public async Task Shutdown_cancels_the_running_stage_and_returns()
    {
        var stage = new RenameItemActionStage { Name = "Rename", Alias = "rename", NewName = "x" };
        var action = new CustomAction { Id = Guid.NewGuid(), Name = "Approve", Stages = new PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.CustomActionStage[] { stage } };
        var settings = new SettingsManager(Path.Combine(_store.Folder, "settings.xml"), Path.Combine(_store.Folder, "backups"), new System.IO.Abstractions.FileSystem(), null);
        settings.Cached.AppPages.Add(new RIAPage { Id = "idx", Name = "Invoices", Actions = new[] { action } });
        var pages = new LegacyPageManagementService(settings.Cached);
        var queue = await _store.Send(new CreateQueueCommand(new OpenSharedQueueConfiguration(new SharedQueueType { Id = Guid.NewGuid(), Name = "Invoices" })));
        var item = await _store.Send(new CreateItemCommand("importer", queue, await _store.StoreFile("invoice.pdf", new byte[] { 1 }), "invoice.pdf", 1));
        var run = ProcessorV2.Run(item, action.Id, new ProcessorV2Payload(), "alice", queue);
        run.QueueStage(stage.Id);
        using (var scope = _store.Services.CreateScope())
        {
            var repository = scope.ServiceProvider.GetRequiredService<IRepository<IDomainEvent>>();
            repository.Add(run);
            await repository.UnitOfWork.Commit(CancellationToken.None);
        }
        // One instance is kept so the test can watch its Started and Cancelled signals.
        var executor = new WaitingExecutor();
        var builder = new ContainerBuilder();
        builder.RegisterType<ResolvingExecutorFactory>().As<IExecutorFactory>();
        // The instance is registered for RenameItemProcessorStage, so the factory finds an
        // executor this time.
        builder.RegisterInstance(executor).As<IStageExecutor<PriraTor.WebApps.Administration.Pages.Indexing.Processing.RenameItemProcessorStage>>();
        builder.RegisterGeneric(typeof(NullLogger<>)).As(typeof(ILogger<>));
        await using var container = builder.Build();
        using var jobScope = _store.Services.CreateScope();
        var scheduler = new ProcessingStageScheduler(jobScope.ServiceProvider.GetRequiredService<IMediator>(), NullLogger<ProcessingStageScheduler>.Instance,
            new DirectoryJobLoggerFactory(new System.IO.Abstractions.FileSystem().DirectoryInfo.FromDirectoryName(Path.Combine(_store.Folder, "joblogs")),
                new System.IO.Abstractions.FileSystem(), new Serilog.Core.LoggingLevelSwitch()),
            new ActionLocator(pages), jobScope.ServiceProvider.GetRequiredService<IRepository<IDomainEvent>>(), pages,
            new ConfigurationService(new ConfigurationBuilder().Build(), settings), container);

        await scheduler.Schedule(run.Id, action.Id, stage.Id);
        // Waits up to 10 seconds for the executor to start, so Shutdown is called while a stage is
        // running and not before.
        await executor.Started.Task.WaitAsync(TimeSpan.FromSeconds(10));

        // The app's stop: the running stage is cancelled and the shutdown returns once it has.
        await scheduler.Shutdown().WaitAsync(TimeSpan.FromSeconds(10));
        // Cancelled is set in the executor's finally block, so its completion shows the
        // cancellation reached the running stage before Shutdown returned.
        Assert.True(executor.Cancelled.Task.IsCompleted);
    }

    /// <summary>An executor that runs until its token is cancelled.</summary>
    private sealed class WaitingExecutor : IStageExecutor<PriraTor.WebApps.Administration.Pages.Indexing.Processing.RenameItemProcessorStage>
    {
        /// <summary>
        /// Set as soon as Execute begins; the test awaits it before shutting down.
        /// </summary>
        public TaskCompletionSource Started { get; } = new();
        /// <summary>
        /// Set in Execute's finally block once the wait has ended.
        /// </summary>
        public TaskCompletionSource Cancelled { get; } = new();

        /// <summary>
        /// The untyped overload casts to the rename stage type and forwards the call; a
        /// configuration of any other type throws InvalidCastException.
        /// </summary>
        public Task<PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2.ProcessorStageV2Result> Execute(PriraTor.WebApps.Administration.Pages.Indexing.IProcessorStage configuration,
            ProcessorStageV2Context context, CancellationToken cancellationToken) =>
            Execute((PriraTor.WebApps.Administration.Pages.Indexing.Processing.RenameItemProcessorStage)configuration, context, cancellationToken);

        public async Task<PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2.ProcessorStageV2Result> Execute(
            PriraTor.WebApps.Administration.Pages.Indexing.Processing.RenameItemProcessorStage configuration, ProcessorStageV2Context context, CancellationToken cancellationToken)
        {
            // TrySetResult is used instead of SetResult, so a second call to Execute does not
            // throw.
            Started.TrySetResult();
            try
            {
                // An infinite delay ends only through the token, which throws
                // TaskCanceledException, and Execute then leaves through the finally block.
                await Task.Delay(Timeout.Infinite, cancellationToken);
            }
            finally
            {
                Cancelled.TrySetResult();
            }
            return null!;
        }
    }
}
