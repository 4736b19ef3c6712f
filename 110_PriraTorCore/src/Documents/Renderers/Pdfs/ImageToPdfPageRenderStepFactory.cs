/*
 * Builds the ordered list of steps that turns one image page into a single-page PDF. Each GetSteps
 * call creates one PdfPageInfo and hands it to both the OCR step and the final renderer. The OCR
 * step stores recognised words on it, and the renderer reads them to lay a text layer over the
 * image. OCR is included only when _applyText is set; otherwise Text stays null and the renderer
 * writes an image-only page. The resolution and first-page steps come before the renderer, which
 * writes its output to target_path.
 */
using PriraTor.Core.Recognition.Text;
using PriraTor.Documents;
using PriraTor.Images.Drarivan;
using PriraTor.Primitives;
using PriraTor.Recognition.Text;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Documents.Renderers.Pdfs;

internal class ImageToPdfPageRenderStepFactory : IPageRenderStepFactory
{
    private readonly Microsoft.Extensions.Logging.ILogger _logger;
    private readonly LazyDisposable<Drarivan.ImagXpressSdk.ImagXpress> _lazyImagXpress;
    private readonly LazyDisposable<Drarivan.ImagXpressSdk.Processor> _lazyProcessor;
    private readonly Lazy<OcrDocumentPage> _lazyOcrDocumentPage;
    private readonly FilePageReferenceDictionary<PdfRenderSourceDetails> _pdfRenderSourceDetailsMap;
    private readonly ImageSaveOptions _imageResaveOptions;
    private readonly PriraTorOcrOptions _ocrOptions;
    private readonly bool _applyText;

    public ImageToPdfPageRenderStepFactory(
        ILogger logger,
        LazyDisposable<Drarivan.ImagXpressSdk.ImagXpress> lazy_imagxpress,
        LazyDisposable<Drarivan.ImagXpressSdk.Processor> lazy_processor,
        Lazy<OcrDocumentPage> lazy_ocr_document_page,
        FilePageReferenceDictionary<PdfRenderSourceDetails> pdf_render_source_details_map,
        ImageSaveOptions image_resave_options,
        PriraTorOcrOptions ocr_options,
        bool apply_text)
    {
        _logger = logger;
        _lazyImagXpress = lazy_imagxpress;
        _lazyProcessor = lazy_processor;
        _lazyOcrDocumentPage = lazy_ocr_document_page;
        _pdfRenderSourceDetailsMap = pdf_render_source_details_map;
        _imageResaveOptions = image_resave_options;
        _ocrOptions = ocr_options;
        _applyText = apply_text;
    }

    public IEnumerable<IPageRenderStep> GetSteps(string target_path)
    {
        // A fresh instance per call keeps one page's recognised text away from another's, while
        // the steps from the same call share it.
        var pdfPageInfo = new PdfPageInfo();
        // Yielded ahead of the renderer so the words are already stored when the renderer reads
        // them.
        if (_applyText)
            yield return new OcrImagePage(pdfPageInfo, _lazyImagXpress, _lazyOcrDocumentPage, _ocrOptions,
                _pdfRenderSourceDetailsMap, _logger);
        yield return new EnsureImageIsWithinOutputResolution(_lazyImagXpress, _lazyProcessor, _imageResaveOptions,
            _logger);
        yield return new EnsureImagePageIsFirstPage(_lazyImagXpress, _logger);
        yield return new ImageToPdfPageRenderer(_logger, target_path, pdfPageInfo, _lazyImagXpress);
    }
}
