/*
 * Builds a settings manager whose cached model holds a global placeholder with key "company" and a
 * page whose single pre-processing stage adds a note. It then creates a queue, a stored file and
 * an item, and resolves the page's AddNoteStage through the page service. The executor is run
 * directly in a scope of the store's services, and the NoteAdded event is read back from the
 * item's event stream.
 */
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.GlobalPlaceholders;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages;
using PreProcessingStage = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.PreProcessingStage;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Commands;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.Queue;
using PriraTor.WebApps.Indexing.Domain.Item.Events;
using PriraTor.WebApps.Indexing.Processing.PreProcessing;
using PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors;

namespace WebApps.Indexing.Tests.Indexing;

/// <summary>
/// The add-note pre-processing stage on an imported item: the note's text is filled from the app's global
/// placeholders.
/// </summary>
public class AddNoteStageTests : IDisposable
{
    private readonly IndexingStore _store = new();

    public void Dispose() => _store.Dispose();

    [Fact]
    public async Task A_note_takes_the_global_placeholders_of_the_settings()
    {
        // The same Cached model holds the placeholder, is read by the page service and is given to
        // the executor, so the executor sees the placeholder added here.
        var settings = new SettingsManager(Path.Combine(_store.Folder, "settings.xml"), Path.Combine(_store.Folder, "backups"), new System.IO.Abstractions.FileSystem(), null);
        settings.Cached.GlobalPlaceholderConfiguration.GlobalPlaceholders.Add(new GlobalPlaceholder { Id = Guid.NewGuid(), Name = "Company", Key = "company", Value = "ACME" });
        var page = new RIAPage { Id = "idx", Name = "Invoices", Actions = Array.Empty<PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.CustomAction>() };
        // "{{ global.company }}" names the placeholder by its key under "global"; with Value
        // "ACME" the message becomes "Sent to ACME".
        page.PreProcessing.Stages.Add(new PreProcessingStage { Name = "Note", ShortName = "note", Processor = new AddNotePreProcessorStage { Title = "Check", Message = "Sent to {{ global.company }}" } });
        settings.Cached.AppPages.Add(page);
        var pages = new LegacyPageManagementService(settings.Cached);
        var queue = await _store.Send(new CreateQueueCommand(new OpenSharedQueueConfiguration(new SharedQueueType { Id = Guid.NewGuid(), Name = "Invoices" })));
        var file = await _store.StoreFile("invoice.pdf", new byte[] { 1 });
        var item = await _store.Send(new CreateItemCommand("importer", queue, file, "invoice.pdf", 1));
        // The page service turns the configured page into an IIndexingPage, and Single holds
        // because exactly one page was added.
        var indexingPage = pages.GetPages().OfType<IIndexingPage>().Single();
        var stage = indexingPage.PreProcessors.OfType<AddNoteStage>().Single();

        using (var scope = _store.Services.CreateScope())
        {
            var services = scope.ServiceProvider;
            var executor = new AddNotePreProcessingStageExecutor(new StageResolverHelper(pages), NullLogger<AddNotePreProcessingStageExecutor>.Instance,
                services.GetRequiredService<IFileStorageRepository>(), services.GetRequiredService<IMediator>(), settings);
            // StageId is set to the resolved stage's id, and the executor gets the same stage as
            // its argument.
            await executor.Execute(new PreProcessorStageContext(Guid.NewGuid(), item, stage, file, indexingPage) { StageId = stage.Id }, stage, CancellationToken.None);
        }

        // Single requires that the run added exactly one note to the item's events.
        var note = _store.Services.GetRequiredService<IEventStorage<IDomainEvent>>().GetEvents(item).OfType<NoteAdded>().Single();
        Assert.Equal("Sent to ACME", note.Content.Message);
    }
}
