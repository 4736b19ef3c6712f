/*
 * Builds a settings model with one indexing page whose update stage maps two literal values into
 * cells of the "lines" grid. It then creates, stores and enqueues an item through the shared
 * IndexingStore and projects the read model, so that the page view and its stage can be resolved.
 * The executor is built by hand from one DI scope and run once on that item. A second scope reads
 * the stored file back to check the grid.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages;
using PreProcessingStage = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.PreProcessingStage;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Commands;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.Queue;
using PriraTor.WebApps.Indexing.Processing.PreProcessing;
using PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Metadata.Values;

namespace WebApps.Indexing.Tests.Indexing;

/// <summary>
/// The update-metadata pre-processing stage on an imported item: cell mappings ("[grid.column.row]") fill a grid
/// the file does not have yet.
/// </summary>
public class UpdateMetadataStageTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new class instance for each test, so every test gets its own store, and
    /// Dispose releases it.
    /// </summary>
    private readonly IndexingStore _store = new();

    public void Dispose() => _store.Dispose();

    [Fact]
    public async Task Two_cells_mapped_into_a_new_grid_both_keep_their_values()
    {
        // Both settings.xml and the backups folder live inside the store's folder, so nothing
        // written here outlives the test.
        var settings = new SettingsManager(Path.Combine(_store.Folder, "settings.xml"), Path.Combine(_store.Folder, "backups"), new System.IO.Abstractions.FileSystem(), null);
        var invoices = new SharedQueue { Name = "Invoices" };
        var page = new RIAPage { Id = "idx", Name = "Invoices", Actions = Array.Empty<PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.CustomAction>() };
        page.Queues.Add(invoices);
        // The two targets name the same grid and the same row 1 and differ only in the column.
        // Both cells must therefore end up in one row, and the second mapping must not replace the
        // row that the first one wrote.
        page.PreProcessing.Stages.Add(new PreProcessingStage
        {
            Name = "Update", ShortName = "update",
            Processor = new UpdateMetadataPreProcessorStage
            {
                MappingValues = new List<MappingValue>
                {
                    new() { Source = "ACME", Target = "[lines.supplier.1]" },
                    new() { Source = "42.50", Target = "[lines.total.1]" }
                }
            }
        });
        settings.Cached.AppPages.Add(page);
        // The service wraps the same cached settings object that the page was just added to, so
        // GetPages sees that page.
        var pages = new LegacyPageManagementService(settings.Cached);
        // The queue type's id is taken from the page's SharedQueue, which ties the new queue to
        // the page that the executor is given.
        var queue = await _store.Send(new CreateQueueCommand(new OpenSharedQueueConfiguration(new SharedQueueType { Id = invoices.Id, Name = "Invoices" }, "Inbox")));
        var file = await _store.StoreFile("invoice.pdf", TestPdf.WithLines(("Invoice", 700)));
        var item = await _store.Send(new CreateItemCommand("importer", queue, file, "invoice.pdf", 1));
        await _store.Send(new EnqueueItemCommand(item));
        await _store.Project();
        var indexingPage = pages.GetPages().OfType<IIndexingPage>().Single();
        // The stage is taken from the page view, not from the raw PreProcessingStage added above;
        // its Id is copied into the context's StageId when the executor runs.
        var stage = indexingPage.PreProcessors.OfType<UpdateMetadataStage>().Single();

        using (var scope = _store.Services.CreateScope())
        {
            var services = scope.ServiceProvider;
            var executor = new UpdateMetadataPreProcessingStageExecutor(services.GetRequiredService<IFileStorageRepository>(), new StageResolverHelper(pages),
                settings.Cached, NullLogger<UpdateMetadataPreProcessingStageExecutor>.Instance, services.GetRequiredService<IndexingReadContext>());
            await executor.Execute(new PreProcessorStageContext(Guid.NewGuid(), item, stage, file, indexingPage) { StageId = stage.Id }, stage, CancellationToken.None);
        }

        using var after = _store.Services.CreateScope();
        // A new scope reads the file from the store itself, so the check sees what was saved
        // rather than anything held in the executor's scope. The "lines" entry must be a
        // collection.
        var lines = (CollectionMetadataItem)after.ServiceProvider.GetRequiredService<IFileStorageRepository>().Get(file).Metadata["lines"];
        var row = (ObjectMetadataItem)Assert.Single(lines);
        // The cells are sorted, so the order in which they were written does not matter; the
        // expected pair is "supplier=ACME" and "total=42.50".
        Assert.Equal(new[] { "supplier=ACME", "total=42.50" }, row.Cast<SingleMetadataItem>().Select(c => $"{c.Id}={c.Value}").OrderBy(c => c));
    }
}
