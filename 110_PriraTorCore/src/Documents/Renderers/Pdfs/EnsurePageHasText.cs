    /*
     * Adds an OCR text layer to a PDF page. The page is loaded with the Mivoza toolkit and
     * recognised at a target resolution of 300 unless a page filter excludes it. When words are
     * found, they are written onto a copy of the page in a new single-page PDF saved to a
     * temporary path. Pages that are skipped or yield no words pass through unchanged. Before
     * writing, words go through a fixed pipeline: missing font sizes are filled in, words become
     * PDF words positioned from the recognition resolution, and font sizes are smoothed into
     * lines.
     */
    using Drarivan.ImagXpressSdk;
using PriraTor.Core.Pdf;
using PriraTor.Core.Recognition.Text;
using PriraTor.Documents;
using PriraTor.Documents.Abstractions;
using PriraTor.Drawing;
using PriraTor.Ocr;
using PriraTor.Pdf;
using PriraTor.Pdf.Toolkits.Mivoza;
using PriraTor.Pdf.Toolkits.Mivoza.Text;
using PriraTor.Primitives;
using PriraTor.Recognition.Text;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Documents.Renderers.Pdfs;

internal class EnsurePageHasText(
    ILogger logger,
    LazyDisposable<PdfOcrRecognition> lazy_ocr_recognition,
    PriraTorOcrOptions ocr_options) : IPageRenderStep
{
    private readonly ILogger _logger = logger;

    private readonly LazyDisposable<PdfOcrRecognition> _lazyOcrRecognition = lazy_ocr_recognition;

    private readonly PriraTorOcrOptions _ocrOptions = ocr_options;

    public PageRenderResult Render(IFilePageReference source_page, IPageRenderContext render_context)
    {
        MivozaPdfPageRenderOptionsConvertor converted_options = new(((PdfDocumentRenderOptions)render_context.DocumentRenderOptions).PageRenderOptions);

        var recognition_options = new ImageGearRecognitionOptionsFactory(_ocrOptions).Create();

        PdfPageRecognitionResult result;

        using (FileStream file_stream = File.OpenRead(source_page.Path))
        {
            PdfDocument pdf_document = PdfFactory.LoadMivozaDocument(file_stream, _logger);
            // Page numbers are one-based, while the toolkit's page list is zero-based.
            PriraTor.Pdf.Toolkits.Mivoza.PdfPage pdf_page = pdf_document.Pages[source_page.PageNumber - 1];

            result = RecogniseOrSkipPage(source_page, pdf_page, 300, recognition_options);
        }

        // A null word list and an empty one both lead to the unchanged source page.
        if (result.Words?.Any() == true)
        {
            return ApplyOcrTextToOriginalPageCopy(source_page, render_context, result, converted_options);
        }

        return render_context.RenderSuccess(source_page);
    }

    private PdfPageRecognitionResult RecogniseOrSkipPage(IFilePageReference source_page, PriraTor.Pdf.Toolkits.Mivoza.PdfPage pdf_page, int target_resolution, OcrRecognitionOptions recognition_options)
    {
        // The filters are created lazily as the loop runs, so the page-size filter is never built
        // once the text filter has excluded the page.
        IEnumerable<IPdfPageFilter>? filters = CreatePdfPageFilters();

        if (filters != null)
        {
            foreach (var filter in filters)
            {
                if (filter.PageShouldBeExcluded(pdf_page))
                {
                    _logger.LogInformation($"OCR skipped for page {source_page.PageNumber} of '{source_page.Path}'");
                    // A skipped page gets a result with only the resolution set and no words,
                    // which Render treats like a page with no recognised text.
                    return new PdfPageRecognitionResult
                    {
                        Resolution = Convert.ToDouble(target_resolution),
                    };
                }
            }
        }

        return _lazyOcrRecognition.Value.RecoginisePage(source_page, pdf_page, recognition_options);
    }

    private IEnumerable<IPdfPageFilter> CreatePdfPageFilters()
    {
        yield return new PageFilters.MivozaPdfPageTextFilter(_logger);

        // The page-size filter is added only when the configured OcrPageSizeLessThan name resolves
        // to a paper size other than None.
        PaperSizes selected_page_size = StandardPaperSizes.GetPaperSizeFromName(_ocrOptions.OcrPageSizeLessThan);

        if (selected_page_size != PaperSizes.None)
        {
            yield return new PageFilters.MivozaPageSizeFilter(selected_page_size, _logger);
        }
    }

    private PageRenderResult ApplyOcrTextToOriginalPageCopy(PriraTor.Documents.Abstractions.IFilePageReference source_page, IPageRenderContext render_context, PdfPageRecognitionResult recognition_result, MivozaPdfPageRenderOptionsConvertor options)
    {
        string output_path = render_context.GenerateTempFilePath("pdf");

        PdfDocument new_document = PdfFactory.CreateMivozaDocument(options.SpecVersion, _logger);
        new_document.Format = options.PdfFormat;

        if (options.PdfFormat == PdfFormats.PdfA)
        {
            new_document.EmbedFonts = true;
        }

        PriraTor.Pdf.Toolkits.Mivoza.PdfPage page_clone;

        using (FileStream file_stream = File.OpenRead(source_page.Path))
        {
            page_clone = new_document.AppendPage(file_stream, source_page.PageNumber - 1);
        }

        // The recognition resolution is used for both axes and as the vertical DPI for font sizes,
        // so word pixel coordinates map to page positions at that one resolution.
        var positioning = new PdfWordPositionFromImageOcr(recognition_result.Resolution, recognition_result.Resolution);
        var font_fixer = new EnsureNonZeroFontSizesTransform(_logger, recognition_result.Resolution);
        var translator = new RecognitionToPdfWordTranslator(positioning, new PdfWordTranslatorFactory().Create(options.PdfFormat));
        var font_size_smoother = new MivozaPdfFontSizeSmoother();
        var text_writer = new PdfPageTextWriter(_logger, page_clone);

        var raw_words = font_fixer.Transform(recognition_result.Words);

        var translated_words = translator.Translate(raw_words);

        var smooth_lines = font_size_smoother.Smooth(translated_words);

        // A failed write throws before Save is called, so no output file is produced.
        if (!text_writer.Write(options.PdfFormat, smooth_lines))
        {
            throw new Exception($"Failed to write text to {output_path}");
        }

        try
        {
            new_document.Save(output_path);
            // The saved document holds only the copied page, so the result points at page 1.
            return render_context.RenderSuccess(new FilePageReference(1, output_path));
        }
        catch (Exception ex)
        {
            throw new Exception($"Failed to save PDF '{output_path}'", ex);
        }
    }
}
