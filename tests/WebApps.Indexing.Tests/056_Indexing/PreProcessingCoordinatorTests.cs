/*
 * Sets up a page with two note stages, then creates a queue, a file, an item and a pre-processor
 * run started at the first stage, commits the run and projects it. An Autofac container supplies
 * the read context on the store's read.db3, the page service, the executor factory and the
 * add-note executor. The container is handed to the local coordinator along with the store's
 * scoped mediator and file repository. The test notifies the coordinator while projection runs and
 * polls the stored run until its current stage moves to the second stage, then checks the first
 * stage's status and the file's stage record.
 */
using Autofac;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Commands;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.Queue;
using PriraTor.WebApps.Indexing.Domain.PreProcessor;
using PriraTor.WebApps.Indexing.Processing.PreProcessing;
using PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Metadata.Values;
using PreProcessingStage = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.PreProcessingStage;

namespace WebApps.Indexing.Tests.Indexing;

/// <summary>
/// A pre-processing stage run by the local coordinator as the app joins it: the job is started, the page's
/// executor for the stage is resolved and run (a note is added), the file records the stage as done, and the
/// finished job queues the page's next stage.
/// </summary>
// The coordinator keeps its mediator in a static field (one coordinator per app), so tests that build one run one at a time.
[Collection("Pre-processing coordinator")]
public class PreProcessingCoordinatorTests : IDisposable
{
    /// <summary>
    /// Each test gets its own store and folder, released by Dispose.
    /// </summary>
    private readonly IndexingStore _store = new();

    public void Dispose() => _store.Dispose();

    [Fact]
    public async Task A_notified_stage_runs_its_executor_records_itself_on_the_file_and_queues_the_next_stage()
    {
        var note = new PreProcessingStage { Name = "Note", ShortName = "note", Processor = new AddNotePreProcessorStage { Title = "Check", Message = "Check the total" } };
        // This stage has no ShortName; the test only needs it as the stage the run moves on to.
        var last = new PreProcessingStage { Name = "Last", Processor = new AddNotePreProcessorStage { Title = "Done", Message = "Done" } };
        var settings = new SettingsManager(Path.Combine(_store.Folder, "settings.xml"), Path.Combine(_store.Folder, "backups"), new System.IO.Abstractions.FileSystem(), null);
        var page = new RIAPage { Id = "idx", Name = "Invoices", Actions = Array.Empty<PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.CustomAction>() };
        page.PreProcessing.Stages.AddRange(new[] { note, last });
        settings.Cached.AppPages.Add(page);
        var pages = new LegacyPageManagementService(settings.Cached);

        var queue = await _store.Send(new CreateQueueCommand(new OpenSharedQueueConfiguration(new SharedQueueType { Id = Guid.NewGuid(), Name = "Invoices" })));
        var file = await _store.StoreFile("invoice.pdf", new byte[] { 1 });
        var item = await _store.Send(new CreateItemCommand("importer", queue, file, "invoice.pdf", 1));
        // The run is created for the item and queue and started at the note stage before it is
        // saved, so the coordinator finds it at that stage.
        var run = PreProcessor.Create(item, null, queue);
        run.Start(note.Id);
        using (var scope = _store.Services.CreateScope())
        {
            var repository = scope.ServiceProvider.GetRequiredService<IRepository<IDomainEvent>>();
            repository.Add(run);
            // Commit writes the run's events; Project then brings them into the read model that
            // the coordinator's read context queries.
            await repository.UnitOfWork.Commit(CancellationToken.None);
        }
        await _store.Project();

        using var jobScope = _store.Services.CreateScope();
        var services = jobScope.ServiceProvider;
        var mediator = services.GetRequiredService<IMediator>();
        var files = services.GetRequiredService<IFileStorageRepository>();
        var resolver = new StageResolverHelper(pages);
        var read = new DbContextOptionsBuilder().UseSqlite($"Data Source={Path.Combine(_store.Folder, "read.db3")}").Options;
        var builder = new ContainerBuilder();
        builder.Register(_ => new IndexingSqliteReadContext(read)).As<IndexingReadContext>();
        builder.RegisterInstance<IPageManagementService>(pages);
        builder.RegisterType<DefaultPreProcessorStageExecutorFactory>().As<IPreProcessorStageExecutorFactory>();
        // Only AddNoteStage has an executor, and it is built from the job scope's file repository
        // and mediator, so its notes go into the store's event stream.
        builder.Register(_ => new AddNotePreProcessingStageExecutor(resolver, NullLogger<AddNotePreProcessingStageExecutor>.Instance, files, mediator, settings))
            .As<IPreProcessorStageExecutor<AddNoteStage>>();
        // The open-generic registration gives any ILogger<T> the coordinator's parts request a
        // no-op logger.
        builder.RegisterGeneric(typeof(NullLogger<>)).As(typeof(ILogger<>));
        await using var container = builder.Build();
        var configuration = new ConfigurationService(new ConfigurationBuilder().Build(), settings);
        var coordinator = new LocalExecutionCoordinator(container,
            new JobLoggerFactory(configuration, new System.IO.Abstractions.FileSystem(), Path.Combine(_store.Folder, "joblogs")),
            pages, mediator, new ConfigurationBuilder().Build(), files, resolver, NullLogger<LocalExecutionCoordinator>.Instance, container, configuration);

        PreProcessor stored = null;
        // The coordinator's work runs while the store keeps projecting, so changes made during the
        // job reach the read model the coordinator reads from.
        await _store.WhileProjecting(async () =>
        {
            await coordinator.Notify(run.Id, note.Id);
            // Polls up to 200 times, 50 ms apart (about 10 seconds), stopping once the stored
            // run's current stage is the last stage. If it never gets there, stored is left null
            // or stale and the assertions below fail.
            for (var i = 0; i < 200 && stored?.CurrentStage != last.Id; i++)
            {
                await Task.Delay(50);
                using var check = _store.Services.CreateScope();
                // Each check uses a new scope and an untracked read, so it sees the committed
                // state rather than a cached copy.
                stored = check.ServiceProvider.GetRequiredService<IRepository<IDomainEvent>>().GetNoTracking<PreProcessor>(run.Id);
            }
        });

        Assert.Equal(StageStatus.Succeeded, stored.GetStage(note.Id).Status);
        Assert.Equal(last.Id, stored.CurrentStage);
        using var after = _store.Services.CreateScope();
        var done = (CollectionMetadataItem)after.ServiceProvider.GetRequiredService<IFileStorageRepository>().Get(file).Metadata
            .Single(m => m.Id == "preprocessing.stages");
        // The file's "preprocessing.stages" collection must hold an entry whose id is the note
        // stage's ShortName.
        Assert.Contains(done, m => m.Id == "note");
    }
}
