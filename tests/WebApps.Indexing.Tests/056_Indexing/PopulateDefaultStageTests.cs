/*
 * Builds a page with two custom fields whose defaults are templates, a shared queue and a single
 * populate-default pre-processing stage, then creates an item for a stored PDF in that queue. The
 * Supplier value is written into the file's metadata before the item is created, so the stage
 * finds that field already filled. The executor is built by hand with the page service, the
 * store's read context and file repository, the settings and an integration resolver with no
 * providers. The check reads the file's metadata in a new scope: Reference holds its default
 * rendered with the Supplier value, and Supplier is unchanged.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages;
using PreProcessingStage = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.PreProcessingStage;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Commands;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.Queue;
using PriraTor.WebApps.Indexing.Processing.PreProcessing;
using PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Integrations;
using PriraTor.WebApps.Integrations.Abstractions;
using PriraTor.WebApps.Metadata.Values;

namespace WebApps.Indexing.Tests.Indexing;

/// <summary>
/// The populate-default pre-processing stage on an imported item: each field of the item's page that has no value
/// yet gets its default, with its placeholders filled from the file's metadata; a field that has a value keeps it.
/// </summary>
public class PopulateDefaultStageTests : IDisposable
{
    private readonly IndexingStore _store = new();

    public void Dispose() => _store.Dispose();

    [Fact]
    public async Task An_empty_field_gets_its_default_and_a_filled_one_keeps_its_value()
    {
        var settings = new SettingsManager(Path.Combine(_store.Folder, "settings.xml"), Path.Combine(_store.Folder, "backups"), new System.IO.Abstractions.FileSystem(), null);
        // The queue's id is reused below as the shared queue type id, which ties the created queue
        // to this page's queue.
        var invoices = new SharedQueue { Name = "Invoices" };
        var page = new RIAPage
        {
            Id = "idx", Name = "Invoices", Actions = Array.Empty<PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.CustomAction>(),
            Fields = new List<Field>
            {
                new CustomField { FieldName = "Reference", DefaultValue = "INV-{{ fields[\"Supplier\"] }}" },
                new CustomField { FieldName = "Supplier", DefaultValue = "Unknown" }
            }
        };
        page.Queues.Add(invoices);
        // The stage is configured with AllFields set, and both fields are expected to be handled.
        page.PreProcessing.Stages.Add(new PreProcessingStage { Name = "Defaults", ShortName = "defaults", Processor = new PopulateDefaultPreProcessorStage { AllFields = true } });
        settings.Cached.AppPages.Add(page);
        var pages = new LegacyPageManagementService(settings.Cached);
        var queue = await _store.Send(new CreateQueueCommand(new OpenSharedQueueConfiguration(new SharedQueueType { Id = invoices.Id, Name = "Invoices" }, "Inbox")));
        var file = await _store.StoreFile("invoice.pdf", TestPdf.WithLines(("Invoice", 700)));
        using (var scope = _store.Services.CreateScope())
        {
            var files = scope.ServiceProvider.GetRequiredService<IFileStorageRepository>();
            // The metadata is changed on the object returned by Get and saved with Commit on the
            // same repository, before the item exists.
            files.Get(file).Metadata["Supplier"] = new SingleMetadataItem("Supplier", "ACME");
            await files.Commit();
        }
        var item = await _store.Send(new CreateItemCommand("importer", queue, file, "invoice.pdf", 1));
        await _store.Send(new EnqueueItemCommand(item));
        // Projection runs so the item is on the read side before the executor gets the read
        // context.
        await _store.Project();
        var indexingPage = pages.GetPages().OfType<IIndexingPage>().Single();
        var stage = indexingPage.PreProcessors.OfType<PopulateDefaultStage>().Single();

        PreProcessorStageExecutionResult result;
        using (var scope = _store.Services.CreateScope())
        {
            var services = scope.ServiceProvider;
            // The four trailing arguments are passed as null; the page service, read context, file
            // repository and settings are real.
            var executor = new PopulateDefaultPreProcessingStageExecutor(new StageResolverHelper(pages), services.GetRequiredService<IndexingReadContext>(), pages,
                services.GetRequiredService<IFileStorageRepository>(), NullLogger<PopulateDefaultPreProcessingStageExecutor>.Instance, settings,
                new IntegrationProviderResolver(Array.Empty<IIntegrationProviderFactory>()), null, null, null, null);
            // This context carries the created item's id, since the item exists in the store.
            result = await executor.Execute(new PreProcessorStageContext(Guid.NewGuid(), item, stage, file, indexingPage) { StageId = stage.Id }, stage, CancellationToken.None);
        }

        // The run must neither fail nor be skipped, or the metadata checks below would prove
        // nothing.
        Assert.False(result.IsError || result.IsSkip);
        using var after = _store.Services.CreateScope();
        // A fresh scope's repository reads the stored metadata, not the copy the executor used.
        var metadata = after.ServiceProvider.GetRequiredService<IFileStorageRepository>().Get(file).Metadata;
        // The template "INV-{{ fields["Supplier"] }}" with Supplier set to ACME gives INV-ACME.
        Assert.Equal("INV-ACME", ((SingleMetadataItem)metadata["Reference"]).Value);
        Assert.Equal("ACME", ((SingleMetadataItem)metadata["Supplier"]).Value);
    }
}
