/*
 * Saves a pre-processor run whose first stage has been started under a known job id, then passes
 * completion of that job straight to the command handler. The handler's page service is built from
 * an in-memory settings model. The page lists three stages with the middle one disabled, so the
 * handler has to step over it to reach the third. The test keeps the handler's scope open and
 * polls until the first stage reads back as succeeded. The final checks read the run again: the
 * first stage has succeeded, the current stage is the third, and the run is still running.
 */
using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.CommandHandlers.PreProcessor;
using PriraTor.WebApps.Indexing.Commands;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.PreProcessor;
using PriraTor.WebApps.Indexing.Domain.Commands.Queue;
using PriraTor.WebApps.Indexing.Domain.PreProcessor;
using PriraTor.WebApps.Indexing.Processing.PreProcessing;
using PreProcessingStage = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.PreProcessingStage;

namespace WebApps.Indexing.Tests.Indexing;

/// <summary>
/// A pre-processing job finished from outside (a resumed job's upload) through its command handler and the
/// page's stage order: the stage succeeds and the next enabled stage of the page is queued.
/// </summary>
public class PreProcessingJobTests : IDisposable
{
    private readonly IndexingStore _store = new();

    public void Dispose() => _store.Dispose();

    [Fact]
    public async Task A_completed_job_succeeds_its_stage_and_queues_the_next_enabled_stage_of_the_page()
    {
        var first = new PreProcessingStage { Name = "Note", Processor = new AddNotePreProcessorStage() };
        // Enabled = false here is what the test relies on, because a next stage chosen by position
        // alone would be this one.
        var disabled = new PreProcessingStage { Name = "Off", Enabled = false, Processor = new AddNotePreProcessorStage() };
        var third = new PreProcessingStage { Name = "Last", Processor = new AddNotePreProcessorStage() };
        var page = new RIAPage { Id = "idx", Name = "Indexing", Actions = Array.Empty<PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.CustomAction>() };
        page.PreProcessing.Stages.AddRange(new[] { first, disabled, third });
        // A plain SettingsModel with no settings file holds the page.
        var settings = new SettingsModel();
        settings.AppPages.Add(page);

        var queue = await _store.Send(new CreateQueueCommand(new OpenSharedQueueConfiguration(new SharedQueueType { Id = Guid.NewGuid(), Name = "Invoices" })));
        var file = await _store.StoreFile("invoice.pdf", new byte[] { 1 });
        var item = await _store.Send(new CreateItemCommand("importer", queue, file, "invoice.pdf", 1));
        var run = PreProcessor.Create(item, null, queue);
        // The same job id is passed to StartStage and to the completion command.
        var job = Guid.NewGuid();
        using (var scope = _store.Services.CreateScope())
        {
            var repository = scope.ServiceProvider.GetRequiredService<IRepository<IDomainEvent>>();
            // Start makes the first stage current, and StartStage records it as started under the
            // job; the completion command acts on that state.
            run.Start(first.Id);
            run.StartStage(first.Id, job);
            repository.Add(run);
            await repository.UnitOfWork.Commit(CancellationToken.None);
        }

        using (var scope = _store.Services.CreateScope())
        {
            // The handler is built by hand, with a stage resolver over the settings above and the
            // repository from this scope.
            await new CompletePreProcessingJobCommandHandler(new StageResolverHelper(new LegacyPageManagementService(settings)),
                    scope.ServiceProvider.GetRequiredService<IRepository<IDomainEvent>>())
                .Handle(new CompletePreProcessingJobCommand(run.Id, first.Id, job), CancellationToken.None);
            // The handler does not wait for its commit, so its scope is kept until the stage reads back succeeded.
            for (var tries = 0; tries < 100 && Stored().GetStage(first.Id).Status != StageStatus.Succeeded; tries++)
            {
                await Task.Delay(100);
            }
        }

        var stored = Stored();
        Assert.Equal(StageStatus.Succeeded, stored.GetStage(first.Id).Status);
        Assert.Equal(third.Id, stored.CurrentStage);
        // The run is still Running rather than finished, because a next stage was queued.
        Assert.Equal(PreProcessorStatus.Running, stored.Status);

        // Reads the run with Get from a fresh scope on each call, so every check sees what has
        // been committed by then.
        PreProcessor Stored()
        {
            using var read = _store.Services.CreateScope();
            return read.ServiceProvider.GetRequiredService<IRepository<IDomainEvent>>().Get<PreProcessor>(run.Id);
        }
    }
}
