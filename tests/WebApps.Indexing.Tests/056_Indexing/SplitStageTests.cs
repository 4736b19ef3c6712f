/*
 * Drives the barcode split pre-processing stage on a PDF drawn with QR codes and checks that the
 * scan becomes two items of two pages each. The test builds the page settings in memory, with one
 * queue and a split stage, and exposes them to the store's container through `_pages`. It then
 * creates a matching queue and an enqueued item. `SplitPreProcessingStageExecutor` is run by hand
 * inside `WhileProjecting`, and a final `Project` comes before the read model is queried for the
 * new item.
 */
using Aspose.BarCode.Generation;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Commands;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.Queue;
using PriraTor.WebApps.Indexing.Processing.PreProcessing;
using PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.Services;
using WebApps.Indexing.Tests.Import;
using PreProcessingStage = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.PreProcessingStage;
using SplitStage = PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing.SplitStage;

namespace WebApps.Indexing.Tests.Indexing;

/// <summary>
/// The split pre-processing stage by barcode, as the app runs it on an imported scan: each page is rendered and
/// read for barcodes, and the item is split before every page whose barcode starts with the configured prefix;
/// the new item takes that page and those after it, both files record the split in their history.
/// </summary>
public class SplitStageTests : IDisposable
{
    private readonly IndexingStore _store;
    /// <summary>
    /// Assigned in the test after the constructor has run. The container's registration reads the
    /// field only at resolution, so it must be set before anything resolves
    /// `IPageManagementService`.
    /// </summary>
    private LegacyPageManagementService _pages;

    public SplitStageTests()
    {
        _store = new IndexingStore(s => s.AddSingleton<PriraTor.WebApps.Administration.Pages.IPageManagementService>(_ => _pages));
    }

    public void Dispose() => _store.Dispose();

    [Fact]
    public async Task A_scan_is_split_before_each_page_whose_barcode_has_the_prefix()
    {
        var settings = new SettingsManager(Path.Combine(_store.Folder, "settings.xml"), Path.Combine(_store.Folder, "backups"), new System.IO.Abstractions.FileSystem(), null);
        // This queue's Id is reused as the `SharedQueueType` Id below, which ties the created
        // queue to this page.
        var invoices = new SharedQueue { Name = "Invoices" };
        var page = new RIAPage { Id = "idx", Name = "Invoices", Actions = Array.Empty<PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.CustomAction>() };
        page.Queues.Add(invoices);
        page.PreProcessing.Stages.Add(new PreProcessingStage
        {
            Name = "Split", ShortName = "split",
            Processor = new SplitPreProcessorStage { SplitConfig = new SplitPreProcessorConfiguration { SplitMode = SplitMode.Barcode, BarcodeType = "QR", BarcodeStartsWith = "SEP" } }
        });
        settings.Cached.AppPages.Add(page);
        var pages = _pages = new LegacyPageManagementService(settings.Cached);
        var queue = await _store.Send(new CreateQueueCommand(new OpenSharedQueueConfiguration(new SharedQueueType { Id = invoices.Id, Name = "Invoices" }, "Inbox")));
        // Four pages: blank, OTHER-7, SEP-001, blank. OTHER-7 lacks the prefix, so the only split
        // comes before page 3, leaving pages 1–2 and pages 3–4, two each as asserted.
        var file = await _store.StoreFile("scan.pdf", scan("", "OTHER-7", "SEP-001", ""));
        var item = await _store.Send(new CreateItemCommand("importer", queue, file, "scan.pdf", 1));
        await _store.Send(new EnqueueItemCommand(item));
        await _store.Project();

        // The stage is taken from the page as `LegacyPageManagementService` builds it, and that is
        // the form the executor is given.
        var indexingPage = pages.GetPages().OfType<IIndexingPage>().Single();
        var stage = indexingPage.PreProcessors.OfType<SplitStage>().Single();
        // Set inside the lambda and read after `WhileProjecting` returns.
        PreProcessorStageExecutionResult result = null;
        await _store.WhileProjecting(async () =>
        {
            using var scope = _store.Services.CreateScope();
            var services = scope.ServiceProvider;
            var files = services.GetRequiredService<IFileStorageRepository>();
            var mediator = services.GetRequiredService<IMediator>();
            var split = new SplitService(new System.IO.Abstractions.FileSystem(), files, services.GetRequiredService<IRepository<IDomainEvent>>(), mediator, new FileCreation(files));
            var executor = new SplitPreProcessingStageExecutor(new StageResolverHelper(pages), files, split, mediator,
                services.GetRequiredService<IndexingReadContext>(), NullLogger<SplitPreProcessingStageExecutor>.Instance);
            // The context carries a fresh run id, the item, the stage, the original file and the
            // page; `StageId` is set separately.
            result = await executor.Execute(new PreProcessorStageContext(Guid.NewGuid(), item, stage, file, indexingPage) { StageId = stage.Id }, stage, CancellationToken.None);
        });
        await _store.Project();

        Assert.False(result.IsError || result.IsSkip);
        using var after = _store.Services.CreateScope();
        var read = after.ServiceProvider.GetRequiredService<IndexingReadContext>();
        var repository = after.ServiceProvider.GetRequiredService<IFileStorageRepository>();
        // Any item other than the original is the one the split made; Single throws if the split
        // made none or more than one.
        var created = read.Items.AsNoTracking().Include(i => i.File).Single(i => i.Id != item);
        Assert.Equal(2, pageCount(repository.Get(file)));
        Assert.Equal(2, pageCount(repository.Get(created.File.Id)));
        // The ItemSplit record is checked only in the original file's history.
        Assert.Contains(((PriraTor.WebApps.Bundle.IBundle)repository.Get(file)).History, h => h.Type == "PriraTor.WebApps.Indexing.ItemSplit");
    }

    /// <summary>
    /// Import mode is enough to count pages.
    /// </summary>
    private static int pageCount(IFile file)
    {
        using var content = file.Subject.Open();
        using var document = PdfReader.Open(content, PdfDocumentOpenMode.Import);
        return document.PageCount;
    }

    /// <summary>A scan with one page per entry, each showing a QR code with that text (none for an empty one).</summary>
    private static byte[] scan(params string[] codes)
    {
        using var document = new PdfDocument();
        foreach (var code in codes)
        {
            var pdfPage = document.AddPage();
            // An empty code leaves its page blank, but the page is added first so the page count
            // still matches the entries.
            if (code == "")
                continue;
            var generator = new BarcodeGenerator(EncodeTypes.QR) { CodeText = code };
            using var png = new MemoryStream();
            generator.Save(png, BarCodeImageFormat.Png);
            png.Position = 0;
            using var gfx = XGraphics.FromPdfPage(pdfPage);
            using var image = XImage.FromStream(png);
            // Drawn one inch (72pt) in from the page corner and three inches (216pt) square.
            gfx.DrawImage(image, 72, 72, 216, 216);
        }
        using var stream = new MemoryStream();
        // Passing false leaves the stream open, so ToArray can read it after Save.
        document.Save(stream, false);
        return stream.ToArray();
    }
}
