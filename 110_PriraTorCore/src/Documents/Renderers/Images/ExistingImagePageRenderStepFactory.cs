/*
 * Supplies one page render step per target path, each an ExistingImagePageRenderer that shares
 * this factory's lazily created imaging engine, processor, resolution limits, save options and
 * logger. Neither engine object is created here; the step only reaches them through their lazy
 * wrappers when it renders.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.Images.Drarivan;
using PriraTor.Primitives;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Documents.Renderers.Images;

public class ExistingImagePageRenderStepFactory : IPageRenderStepFactory
{
    private readonly ILogger _logger;
    private readonly LazyDisposable<ImagXpress> _lazyImagXpress;
    private readonly LazyDisposable<Processor> _lazyProcessor;
    private readonly RenderImageToImageOptions _imagePageRenderOptions;
    private readonly ImageSaveOptions _imageSaveOptions;

    public ExistingImagePageRenderStepFactory(LazyDisposable<ImagXpress> lazy_imag_xpress,
        LazyDisposable<Processor> lazy_processor, RenderImageToImageOptions image_page_render_options,
        ImageSaveOptions image_save_options, ILogger logger)
    {
        _logger = logger;
        _lazyImagXpress = lazy_imag_xpress;
        _lazyProcessor = lazy_processor;
        _imagePageRenderOptions = image_page_render_options;
        _imageSaveOptions = image_save_options;
    }

    /// <summary>
    /// This is an iterator, so the step is built only when the caller enumerates, and each
    /// enumeration builds a new one.
    /// </summary>
    public IEnumerable<IPageRenderStep> GetSteps(string target_path)
    {
        yield return new ExistingImagePageRenderer(target_path, _lazyImagXpress, _lazyProcessor, _imagePageRenderOptions, _imageSaveOptions, _logger);
    }
}
