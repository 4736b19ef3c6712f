/*
 * Builds a page whose single pre-processing stage deletes the first page and then the last page.
 * It stores a three-page PDF whose pages differ only by width, runs the delete-page executor once,
 * and reads the stored file back to see which page is left. With widths 100, 200 and 300, deleting
 * the first page leaves 200 and 300, and deleting the last of those leaves 200. The page service
 * reads the stage from an in-memory settings model, while the executor takes its own settings and
 * storage from the store's services.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.DeletePages;
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Commands;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.Queue;
using PriraTor.WebApps.Indexing.Processing.PreProcessing;
using PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors;
using PriraTor.WebApps.Indexing.ReadModel;
using PreProcessingStage = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.PreProcessingStage;

namespace WebApps.Indexing.Tests.Indexing;

/// <summary>
/// The delete-page pre-processing stage on an item's PDF: its configurations run one after the other on the
/// document as the earlier ones left it.
/// </summary>
public class DeletePageStageTests : IDisposable
{
    private readonly IndexingStore _store = new();

    public void Dispose() => _store.Dispose();

    [Fact]
    public async Task Deleting_the_first_page_and_then_the_last_leaves_the_middle_page()
    {
        // The page lives in a plain SettingsModel that only the page service reads. The executor
        // is handed a SettingsModel from the store's services instead.
        var settings = new SettingsModel();
        var invoices = new SharedQueue { Name = "Invoices" };
        var page = new RIAPage { Id = "idx", Name = "Invoices", Actions = Array.Empty<PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.CustomAction>() };
        page.Queues.Add(invoices);
        var processor = new DeletePagePreProcessorStage();
        // First comes the first-page deletion and then the last-page deletion; the stage takes its
        // configurations in this order.
        processor.Configurations.Add(new DeletePageConfiguration { Target = new DeletePageFirst() });
        processor.Configurations.Add(new DeletePageConfiguration { Target = new DeletePageLast() });
        page.PreProcessing.Stages.Add(new PreProcessingStage { Name = "Trim", ShortName = "trim", Processor = processor });
        settings.AppPages.Add(page);
        var pages = new LegacyPageManagementService(settings);
        var queue = await _store.Send(new CreateQueueCommand(new OpenSharedQueueConfiguration(new SharedQueueType { Id = invoices.Id, Name = "Invoices" }, "Inbox")));
        // Pages are 100, 200 and 300 points wide, in that order.
        var file = await _store.StoreFile("scan.pdf", scan(100, 200, 300));
        var item = await _store.Send(new CreateItemCommand("importer", queue, file, "scan.pdf", 1));
        await _store.Send(new EnqueueItemCommand(item));
        // Projection makes the enqueued item visible to the read context the executor is given.
        await _store.Project();
        var indexingPage = pages.GetPages().OfType<IIndexingPage>().Single();
        var stage = indexingPage.PreProcessors.OfType<DeletePageStage>().Single();

        using (var scope = _store.Services.CreateScope())
        {
            var services = scope.ServiceProvider;
            var executor = new DeletePagePreProcessingStageExecutor(new StageResolverHelper(pages), NullLogger<DeletePagePreProcessingStageExecutor>.Instance,
                services.GetRequiredService<SettingsModel>(), services.GetRequiredService<IFileStorageRepository>(), services.GetRequiredService<IndexingReadContext>());
            var result = await executor.Execute(new PreProcessorStageContext(Guid.NewGuid(), item, stage, file, indexingPage) { StageId = stage.Id }, stage, CancellationToken.None);
            // The result must be neither an error nor a skip, so the stage has actually changed
            // the file.
            Assert.False(result.IsError || result.IsSkip);
        }

        // A new scope reads the file as the executor committed it, after the executor's scope has
        // been disposed.
        using var after = _store.Services.CreateScope();
        using var content = after.ServiceProvider.GetRequiredService<IFileStorageRepository>().Get(file).Subject.Open();
        // Import mode is enough to count the pages and read their sizes.
        using var document = PdfReader.Open(content, PdfDocumentOpenMode.Import);
        var left = Assert.Single(document.Pages.Cast<PdfPage>());
        // Width is compared in whole points, and 200 marks the middle page.
        Assert.Equal(200, (int)left.Width.Point);
    }

    /// <summary>A PDF with one blank page per width given (in points), so each page is known by its width.</summary>
    private static byte[] scan(params int[] widths)
    {
        // Pages are added blank and only their width is set, so width alone identifies each one.
        using var document = new PdfDocument();
        foreach (var width in widths)
            document.AddPage().Width = PdfSharp.Drawing.XUnit.FromPoint(width);
        using var stream = new MemoryStream();
        // The document is saved to memory, and the resulting bytes are what StoreFile receives.
        document.Save(stream);
        return stream.ToArray();
    }
}
