/*
 * Produces the single render step that copies an image page to an image file. All steps it creates
 * share the same lazily created ImagXpress and Processor instances, options and logger.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.Images.Drarivan;
using PriraTor.Primitives;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Documents.Renderers.Images;

public class ImageToImagePageRenderStepFactory(LazyDisposable<ImagXpress> lazy_imagxpress,
                                               LazyDisposable<Processor> lazy_processor,
                                               RenderImageToImageOptions image_page_render_options,
                                               ImageSaveOptions image_save_options,
                                               ILogger logger) : IPageRenderStepFactory
{
    private readonly LazyDisposable<ImagXpress> _lazyImagXpress = lazy_imagxpress;
    private readonly LazyDisposable<Processor> _lazyProcessor = lazy_processor;
    private readonly RenderImageToImageOptions _imagePageRenderOptions = image_page_render_options;
    private readonly ImageSaveOptions _imageSaveOptions = image_save_options;
    private readonly ILogger _logger = logger;

    /// <summary>
    /// This is an iterator, so no renderer exists until the sequence is enumerated, and each
    /// enumeration builds a new one bound to target_path.
    /// </summary>
    public IEnumerable<IPageRenderStep> GetSteps(string target_path)
    {
        yield return new ImageToImagePageRenderer(target_path,
                                                  _lazyImagXpress,
                                                  _lazyProcessor,
                                                  _imagePageRenderOptions,
                                                  _imageSaveOptions,
                                                  _logger);
    }
}
