/*
 * Two tests copy an item into a second queue and check the result with one shared assertion
 * helper. One runs the copy through an action stage using the action pipeline, and the other
 * through a pre-processing stage handed to a local execution coordinator. Both build the duplicate
 * stage's target before the queues exist and fill in the queue id once the Copies queue is
 * created. The action test registers its stage executor through the pipeline's container callback.
 * The pre-processing test builds its own Autofac container, commits a started pre-processor run,
 * notifies the coordinator, and polls the event store until the run reaches the stage after the
 * duplicate.
 */
using Autofac;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Stages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.App.Classification;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.PreProcessor;
using PriraTor.WebApps.Indexing.Processing.PreProcessing;
using PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata.Values;
using PreProcessingStage = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.PreProcessingStage;

namespace WebApps.Indexing.Tests.Indexing;

/// <summary>
/// The duplicate-item stages, as an action's stage run by the scheduler and as a pre-processing stage run by the
/// local coordinator: each copies the item, with a copy of its file, into the queue its target names, and
/// records the copy in the files' history.
/// </summary>
// The coordinator keeps its mediator in a static field (one coordinator per app), so tests that build one run one at a time.
[Collection("Pre-processing coordinator")]
public class DuplicateItemStageTests
{
    [Fact]
    public async Task An_actions_duplicate_stage_copies_the_item_into_the_target_queue()
    {
        // The target's queue id is left empty here and set once the Copies queue exists.
        var duplicate = new DuplicateItemActionStage { Name = "Duplicate", Alias = "duplicate", Target = new QueueLookup { Queue = new QueueTarget() } };
        using var pipeline = new ActionPipeline(duplicate);
        var queue = await pipeline.Queue("Invoices");
        duplicate.Target.Queue.Id = await pipeline.Queue("Copies");
        // These bytes are arbitrary file content that the helper later compares byte for byte with
        // the copy's file.
        var (item, file) = await pipeline.Enqueue(queue, "invoice.pdf", new byte[] { 37, 80, 68, 70 });

        // The callback registers only the duplicate executor. Its QueueLocator and read context
        // are built from the pipeline, so the Copies queue created above can be found.
        var run = await pipeline.Run(item, (builder, services) => builder.Register(c => new DuplicateItemProcessorStageV2Executor(pipeline.Profiles,
                new ActionLocator(pipeline.Pages), pipeline.Settings.Cached, services.GetRequiredService<IFileStorageRepository>(), new ClassificationService(),
                new QueueLocator(pipeline.ReadContext(), pipeline.Pages, NullLogger<QueueLocator>.Instance, null), pipeline.ReadContext(),
                c.Resolve<ILogger<ClassificationProcessorStageV2Executor>>(), services.GetRequiredService<IMediator>(), services.GetRequiredService<IRepository<IDomainEvent>>()))
            .As<IStageExecutor<DuplicateItemProcessorStage>>());

        Assert.Equal(PriraTor.WebApps.Indexing.Domain.ProcessorV2.Status.Successful, run.Status);
        // The stage's output is a collection stored under the stage alias "duplicate", and its
        // duplicatedItemId entry holds the copy's id as text.
        var copy = Guid.Parse(((SingleMetadataItem)((CollectionMetadataItem)run.Payload.Stages.Single(s => s.Id == "duplicate")).Single(m => m.Id == "duplicatedItemId")).Value);
        // For the action stage, the source file's duplication event must also name the copy under
        // toItemId.
        AssertCopied(pipeline, item, file, copy, duplicate.Target.Queue.Id.Value, "toItemId");
    }

    [Fact]
    public async Task A_pre_processing_duplicate_stage_copies_the_item_into_the_target_queue()
    {
        using var pipeline = new ActionPipeline();
        var duplicate = new PreProcessingStage { Name = "Duplicate", ShortName = "duplicate", Processor = new DuplicateItemPreProcessorStage { Target = new QueueLookup { Queue = new QueueTarget() } } };
        // A second stage after the duplicate gives the run somewhere to move on to, and the wait
        // below uses it as the sign that the duplicate stage finished.
        var last = new PreProcessingStage { Name = "Last", Processor = new AddNotePreProcessorStage { Title = "Done", Message = "Done" } };
        pipeline.Page.PreProcessing.Stages.AddRange(new[] { duplicate, last });
        var queue = await pipeline.Queue("Invoices");
        var target = await pipeline.Queue("Copies");
        ((DuplicateItemPreProcessorStage)duplicate.Processor).Target.Queue.Id = target;
        var (item, file) = await pipeline.Enqueue(queue, "invoice.pdf", new byte[] { 37, 80, 68, 70 });
        // The run is created and started at the duplicate stage before it is committed, so it is
        // stored as waiting on that stage.
        var run = PreProcessor.Create(item, null, queue);
        run.Start(duplicate.Id);
        using (var scope = pipeline.Store.Services.CreateScope())
        {
            var repository = scope.ServiceProvider.GetRequiredService<IRepository<IDomainEvent>>();
            // Committing through the event repository is what lets the coordinator load the run in
            // its own scope.
            repository.Add(run);
            await repository.UnitOfWork.Commit(CancellationToken.None);
        }

        // This scope stays open for the whole coordinator run, because the mediator, file
        // repository and event repository handed over all come from it.
        using var jobScope = pipeline.Store.Services.CreateScope();
        var services = jobScope.ServiceProvider;
        var mediator = services.GetRequiredService<IMediator>();
        var files = services.GetRequiredService<IFileStorageRepository>();
        var resolver = new StageResolverHelper(pipeline.Pages);
        var builder = new ContainerBuilder();
        // Each resolve gets a new read context rather than one shared instance.
        builder.Register(_ => pipeline.ReadContext()).As<IndexingReadContext>();
        builder.RegisterInstance<IPageManagementService>(pipeline.Pages);
        // Executors are reached through this factory, and the duplicate executor below is
        // registered under its stage type.
        builder.RegisterType<DefaultPreProcessorStageExecutorFactory>().As<IPreProcessorStageExecutorFactory>();
        builder.Register(c => new DuplicateItemPreProcessingStageExecutor(files, pipeline.Settings, c.Resolve<ILogger<DuplicateItemPreProcessingStageExecutor>>(),
                new QueueLocator(pipeline.ReadContext(), pipeline.Pages, NullLogger<QueueLocator>.Instance, null), mediator, pipeline.ReadContext(), resolver,
                services.GetRequiredService<IRepository<IDomainEvent>>()))
            .As<IPreProcessorStageExecutor<DuplicateItemStage>>();
        // The open generic registration gives every ILogger<T> a NullLogger<T>.
        builder.RegisterGeneric(typeof(NullLogger<>)).As(typeof(ILogger<>));
        await using var container = builder.Build();
        var configuration = new ConfigurationService(new ConfigurationBuilder().Build(), pipeline.Settings);
        // Job logs are written under the store's folder, so nothing lands outside the test's
        // storage.
        var coordinator = new LocalExecutionCoordinator(container,
            new JobLoggerFactory(configuration, new System.IO.Abstractions.FileSystem(), Path.Combine(pipeline.Store.Folder, "joblogs")),
            pipeline.Pages, mediator, new ConfigurationBuilder().Build(), files, resolver, NullLogger<LocalExecutionCoordinator>.Instance, container, configuration);

        PreProcessor stored = null;
        // The notify and the polling both run inside WhileProjecting. A final Project afterwards
        // brings the read model up to date before the copy is looked up.
        await pipeline.Store.WhileProjecting(async () =>
        {
            await coordinator.Notify(run.Id, duplicate.Id);
            // Polls every 50 ms, at most 200 times (about 10 seconds), until the stored run's
            // current stage is Last. Each read uses a new scope and an untracked load, so it sees
            // the latest committed events.
            for (var i = 0; i < 200 && stored?.CurrentStage != last.Id; i++)
            {
                await Task.Delay(50);
                using var check = pipeline.Store.Services.CreateScope();
                stored = check.ServiceProvider.GetRequiredService<IRepository<IDomainEvent>>().GetNoTracking<PreProcessor>(run.Id);
            }
        });
        await pipeline.Store.Project();

        // If the run never reached Last within the wait, stored holds the last state read (or
        // null), and this check fails.
        Assert.Equal(StageStatus.Succeeded, stored.GetStage(duplicate.Id).Status);
        // Only the source and the copy exist, so the item that is not the source is the copy.
        var copy = pipeline.ReadContext().Items.AsNoTracking().Single(i => i.Id != item).Id;
        // A null key skips the check that the source event names the copy.
        AssertCopied(pipeline, item, file, copy, target, null);
    }

    /// <summary>
    /// The copy stands in the target queue with its own copy of the file, which names its source; both files
    /// record the duplication (the action's stage also names the other item).
    /// </summary>
    private static void AssertCopied(ActionPipeline pipeline, Guid item, Guid file, Guid copy, Guid target, string sourceKey)
    {
        // Include loads the file so its id can be compared with the source file's id.
        var dto = pipeline.ReadContext().Items.AsNoTracking().Include(i => i.File).Single(i => i.Id == copy);
        Assert.Equal(target, dto.QueueId);
        Assert.NotEqual(file, dto.File.Id);
        using var scope = pipeline.Store.Services.CreateScope();
        var files = scope.ServiceProvider.GetRequiredService<IFileStorageRepository>();
        var copied = files.Get(dto.File.Id);
        // The copy's file names its source item in duplicatedFromId.
        Assert.Equal(item.ToString(), ((SingleMetadataItem)copied.Metadata.Single(m => m.Id == "duplicatedFromId")).Value);
        using (var content = new MemoryStream())
        {
            // The file is read through IBundle to reach the subject file's stream, and its bytes
            // are compared with those enqueued.
            using (var stored = ((PriraTor.WebApps.Bundle.IBundle)copied).Subject.File.Open())
                stored.CopyTo(content);
            Assert.Equal(new byte[] { 37, 80, 68, 70 }, content.ToArray());
        }
        // Single demands exactly one ItemDuplicated event in the source file's history, not just
        // at least one.
        var sourceEvent = ((PriraTor.WebApps.Bundle.IBundle)files.Get(file)).History.Single(h => h.Type == "PriraTor.WebApps.Indexing.ItemDuplicated");
        Assert.Single(((PriraTor.WebApps.Bundle.IBundle)copied).History, h => h.Type == "PriraTor.WebApps.Indexing.ItemDuplicated");
        // Checked only when a key is given; the pre-processing test passes null.
        if (sourceKey != null)
            Assert.Equal(copy.ToString(), ((SingleMetadataItem)sourceEvent.Metadata.Single(m => m.Id == sourceKey)).Value);
    }
}
