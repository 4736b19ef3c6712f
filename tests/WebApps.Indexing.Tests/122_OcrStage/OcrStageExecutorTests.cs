using Microsoft.Extensions.DependencyInjection;
using Mivoza.Pdf;
using Mivoza.Pdf.Graphics;
using PriraTor.WebApps.Administration.Infrastructure.Pages.Indexing;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.PreProcessor.OCR;
using PriraTor.WebApps.Indexing.Processing.PreProcessing;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Pdf;
using PriraTor.WebApps.Pdf.Filters;

namespace WebApps.Indexing.Tests.OcrStage;

/// <summary>
/// The OCR pre-processing stage (122) on a stored item's PDF subject: the page goes through 079's
/// filter pipeline, its old hidden text layer is removed, the OCR layer is written (empty with the
/// Tesseract stand-in, which recognises nothing) and the subject is replaced in the file store.
/// </summary>
public class OcrStageExecutorTests : IDisposable
{
    private readonly IndexingStore _store = new();

    public OcrStageExecutorTests()
    {
        // The executor's engine factory reads the trained data from the application folder; the
        // stand-in engine only needs the file to be there.
        var tessdata = Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "tessdata")).FullName;
        File.WriteAllText(Path.Combine(tessdata, "eng.traineddata"), string.Empty);
    }

    public void Dispose() => _store.Dispose();

    private static byte[] pageWithStaleOcrLayer()
    {
        var document = new PdfFixedDocument();
        var page = document.Pages.Add();
        var font = new PdfStandardFont(PdfStandardFontFace.Helvetica, 20);
        page.Graphics.DrawString("Visible", font, new PdfBrush(new PdfRgbColor(0, 0, 0)), 72, 72);
        page.Graphics.DrawString("Stale", new PdfStringAppearanceOptions { Font = font, Brush = new PdfBrush(null) },
            new PdfStringLayoutOptions { X = 72, Y = 144 });
        using var stream = new MemoryStream();
        document.Save(stream);
        return stream.ToArray();
    }

    private static string text(byte[] pdf)
    {
        using var document = UglyToad.PdfPig.PdfDocument.Open(pdf);
        return string.Join(" ", document.GetPages().Select(p => p.Text));
    }

    [Fact]
    public async Task The_stage_stops_at_the_pdf_licence_and_leaves_the_subject_as_it_was()
    {
        var source = pageWithStaleOcrLayer();
        var fileId = await _store.StoreFile("scan.pdf", source);
        var next = Guid.NewGuid();
        var stage = new PriraTor.WebApps.Administration.Infrastructure.Pages.Indexing.OcrStage(Guid.NewGuid()) { SkipPagesWithText = false };

        using (var scope = _store.Services.CreateScope())
        {
            var executor = new OcrStageExecutor(scope.ServiceProvider.GetRequiredService<IFileStorageRepository>(),
                new System.IO.Abstractions.FileSystem(), new FixedNextStage(next));
            // PdfUtil sets the Aspose.Pdf licence first; the stand-in refuses it.
            await Assert.ThrowsAnyAsync<Exception>(() => executor.Execute(
                new PreProcessorStageContext(Guid.NewGuid(), Guid.NewGuid(), stage, fileId, null), stage, CancellationToken.None));
        }

        using var read = _store.Services.CreateScope();
        var file = read.ServiceProvider.GetRequiredService<IFileStorageRepository>().Get(fileId);
        using var stored = new MemoryStream();
        await using (var subject = file.Subject.Open())
            await subject.CopyToAsync(stored);
        Assert.Equal(source, stored.ToArray());
    }

    [Fact]
    public async Task A_pdf_subject_is_not_skipped_when_its_attachments_are_not_pdfs()
    {
        var fileId = await _store.StoreFile("scan.pdf", pageWithStaleOcrLayer());
        var stage = new PriraTor.WebApps.Administration.Infrastructure.Pages.Indexing.OcrStage(Guid.NewGuid()) { ProcessAttachments = true, SkipPagesWithText = false };

        using var scope = _store.Services.CreateScope();
        var repository = scope.ServiceProvider.GetRequiredService<IFileStorageRepository>();
        repository.Get(fileId).Attachments.Create("notes.txt");
        await repository.Commit();
        var executor = new OcrStageExecutor(repository, new System.IO.Abstractions.FileSystem(), new FixedNextStage(Guid.NewGuid()));

        // The subject goes to OCR, which stops at the stand-in's PDF licence, rather than the stage being skipped.
        await Assert.ThrowsAnyAsync<Exception>(() => executor.Execute(
            new PreProcessorStageContext(Guid.NewGuid(), Guid.NewGuid(), stage, fileId, null), stage, CancellationToken.None));
    }

    /// <summary>
    /// Behind the licence check: the page pipeline that PdfUtil runs, with the OCR filter as the stage
    /// builds it.
    /// </summary>
    [Fact]
    public async Task The_ocr_filter_replaces_the_hidden_text_layer_of_a_page()
    {
        var source = pageWithStaleOcrLayer();
        Assert.Contains("Stale", text(source));
        var logger = Microsoft.Extensions.Logging.Abstractions.NullLogger.Instance;
        var resolution = new System.Drawing.Size(72, 72);
        var filter = new OcrPageFilter(new OcrPageOptions { RasterResolution = resolution },
            new TesseractEngines(Path.Combine(AppContext.BaseDirectory, "tessdata")), logger);
        var document = new PdfFixedDocument(new MemoryStream(source));
        using var output = new MemoryStream();

        await new PdfDocumentTransformer(document, new IPageFilter[] { filter },
            new PdfOutputOptions { RasterResolution = resolution, IgnoreFilterExceptions = false }, logger)
            .ExecuteAsync(output, CancellationToken.None);

        var after = text(output.ToArray());
        Assert.Contains("Visible", after);
        Assert.DoesNotContain("Stale", after);
    }

    private sealed class TesseractEngines : PriraTor.WebApps.Ocr.IEngineFactory
    {
        private readonly string _dataPath;
        public TesseractEngines(string dataPath) => _dataPath = dataPath;
        public PriraTor.WebApps.Ocr.IEngine Create() =>
            new PriraTor.WebApps.Ocr.Tesseract.Engine(_dataPath, Microsoft.Extensions.Logging.Abstractions.NullLogger.Instance);
    }

    private sealed class FixedNextStage : IStageResolverHelper
    {
        private readonly Guid _next;
        public FixedNextStage(Guid next) => _next = next;
        public Guid? GetNextStage(PreProcessorStageContext stage, bool skipConditional = false) => _next;
        public Guid? GetNextStage(Guid stageId, bool skipConditional = false) => _next;
    }
}
