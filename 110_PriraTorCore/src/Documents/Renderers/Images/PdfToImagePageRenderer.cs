/*
 * Renders one PDF page to a target image file. It delegates rasterising to PdfToIXPageRenderer,
 * then picks save options from the rendered image's bit depth and saves. Rendering failures become
 * a RenderFailure carrying the recorded exception. Failures while saving are not caught and reach
 * the caller.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.Core.Images;
using PriraTor.Documents.Abstractions;
using PriraTor.Drawing;
using PriraTor.Images.Drarivan;
using PriraTor.Pdf;
using PriraTor.Primitives;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Documents.Renderers.Images;

public class PdfToImagePageRenderer(string target_path,
                                    LazyDisposable<ImagXpress> lazy_imagxpress,
                                    RenderPdfToImageOptions pdf_page_render_options,
                                    ImageSaveOptions image_save_options,
                                    ILogger logger) : IPageRenderStep
{
    private readonly LazyDisposable<ImagXpress> _lazyImagXpress = lazy_imagxpress;
    private readonly RenderPdfToImageOptions _pdfPageRenderOptions = pdf_page_render_options;
    private readonly ImageSaveOptions _imageSaveOptions = image_save_options;
    private readonly string _targetPath = target_path;
    private readonly ILogger _logger = logger;

    public PageRenderResult Render(IFilePageReference source_page,
                                   IPageRenderContext render_context)
    {
        // The using block disposes the rendered image on every path, including the early failure
        // return.
        using (var result = PdfToIXPageRenderer.RenderPage(source_page,
                                                           _lazyImagXpress,
                                                           _pdfPageRenderOptions,
                                                           _logger))
        {
            if (result.Succeeded)
            {
                // The bit depth is taken from the rendered image, which in turn follows the colour
                // model chosen for the page.
                var bit_depth_queries = new BitDepthForSaving(result.Image);
                var bit_depth_one = bit_depth_queries.Query();
                var save_options = _imageSaveOptions.SelectSaveOptions(bit_depth_one);
                result.Image.Save(_targetPath,
                                  save_options);
            }
            else
            {
                // This returns from inside the using block, so the result is still disposed before
                // the failure is handed back.
                return render_context.RenderFailure(result.Exception);
            }
        }
        // This line is reached only after a successful save.
        return render_context.RenderSuccess(_targetPath);
    }

}
