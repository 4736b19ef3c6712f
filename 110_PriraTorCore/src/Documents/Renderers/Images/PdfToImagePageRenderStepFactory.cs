/*
 * Produces the single render step that rasterises a PDF page to an image file, sharing one lazily
 * created ImagXpress instance, the PDF render options, the save options and the logger across all
 * the steps it creates.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.Core.Pdf;
using PriraTor.Images.Drarivan;
using PriraTor.Primitives;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Documents.Renderers.Images;

public class PdfToImagePageRenderStepFactory(LazyDisposable<ImagXpress> lazy_imagxpress,
                                             RenderPdfToImageOptions pdf_page_render_options,
                                             ImageSaveOptions image_save_options,
                                             ILogger logger) : IPageRenderStepFactory
{
    private readonly ILogger _logger = logger;
    private readonly LazyDisposable<ImagXpress> _lazyImagXpress = lazy_imagxpress;
    private readonly RenderPdfToImageOptions _pdfPageRenderOptions = pdf_page_render_options;
    private readonly ImageSaveOptions _imageSaveOptions = image_save_options;

    /// <summary>
    /// This is an iterator, so the renderer is built only when the sequence is enumerated, and each
    /// enumeration makes a new one for target_path.
    /// </summary>
    public IEnumerable<IPageRenderStep> GetSteps(string target_path)
    {
        yield return new PdfToImagePageRenderer(target_path,
                                                _lazyImagXpress,
                                                _pdfPageRenderOptions,
                                                _imageSaveOptions,
                                                _logger);
    }
}
