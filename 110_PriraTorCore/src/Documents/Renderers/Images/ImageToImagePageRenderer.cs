/*
 * Renders one page of an image file to a target image file. It loads the page, brings its
 * resolution within the configured minimum and maximum, and picks save options from the image's
 * bit depth. It reports success to the render context. The shared ImagXpress and Processor are
 * created only on first use of their lazy wrappers. Exceptions are not caught here, so they reach
 * the caller.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.Core.Images;
using PriraTor.Documents.Abstractions;
using PriraTor.Images.Drarivan;
using PriraTor.Primitives;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Documents.Renderers.Images;

public class ImageToImagePageRenderer(string target_path,
                                      LazyDisposable<ImagXpress> lazy_imagxpress,
                                      LazyDisposable<Processor> lazy_processor,
                                      RenderImageToImageOptions image_page_render_options,
                                      ImageSaveOptions image_save_options,
                                      ILogger logger) : IPageRenderStep
{
    private readonly LazyDisposable<ImagXpress> _lazyImagXpress = lazy_imagxpress;
    private readonly LazyDisposable<Processor> _lazyProcessor = lazy_processor;
    private readonly RenderImageToImageOptions _imagePageRenderOptions = image_page_render_options;
    private readonly ImageSaveOptions _imageSaveOptions = image_save_options;
    private readonly string _targetPath = target_path;
    private readonly ILogger _logger = logger;

    public PageRenderResult Render(IFilePageReference source_page,
                                   IPageRenderContext render_context)
    {
        // The loaded page image is disposed when the block ends, after it has been saved.
        using (var page_image = ImageX.FromFile(_lazyImagXpress.Value,
                                                source_page.Path,
                                                source_page.PageNumber))
        {
            // The image info is read before resizing and passed to the resolution check.
            var image_info = page_image.GetImageInfo(_logger);

            // perform any required resizing
            ResolutionChanger.EnsureImageResolutionIsWithinRange(_lazyProcessor,
                                                                 page_image,
                                                                 image_info,
                                                                 _imagePageRenderOptions.ResolutionMinimumLimit,
                                                                 _imagePageRenderOptions.ResolutionMaximumLimit);

            // The bit depth is queried after any resizing, so the save options match the image as
            // it will be written.
            var bit_depth_queries = new BitDepthForSaving(page_image);
            var bit_depth_one = bit_depth_queries.Query();
            var save_options = _imageSaveOptions.SelectSaveOptions(bit_depth_one);
            page_image.Save(_targetPath,
                            save_options);
        }
        // Success is reported only after Save returns; a failed load or save throws past this line
        // instead.
        return render_context.RenderSuccess(_targetPath);
    }
}
