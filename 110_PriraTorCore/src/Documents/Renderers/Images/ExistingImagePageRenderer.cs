/*
 * Leaves an image page unchanged when it already meets the configured resolution limits and
 * compression, and otherwise re-encodes it to the target path. Render first asks RenderRequired,
 * which reads only the image metadata. Only when that returns true is the page loaded, its
 * resolution clamped, its bit depth measured and the image saved with options picked for that
 * depth. The render context then receives either the new target path or the original page
 * reference.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.Core.Images;
using PriraTor.Documents.Abstractions;
using PriraTor.Images.Drarivan;
using PriraTor.Primitives;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Documents.Renderers.Images;

public class ExistingImagePageRenderer : IPageRenderStep
{
    private readonly LazyDisposable<ImagXpress> _lazyImagXpress;
    private readonly LazyDisposable<Drarivan.ImagXpressSdk.Processor> _lazyProcessor;
    private readonly RenderImageToImageOptions _imagePageRenderOptions;
    private readonly ImageSaveOptions _imageSaveOptions;
    private readonly string _targetPath;
    private readonly ILogger _logger;

    public ExistingImagePageRenderer(string target_path, LazyDisposable<ImagXpress> lazy_imagxpress,
        LazyDisposable<Processor> lazy_processor, RenderImageToImageOptions image_page_render_options,
        ImageSaveOptions image_save_options, ILogger logger)
    {
        _targetPath = target_path;
        _lazyImagXpress = lazy_imagxpress;
        _lazyProcessor = lazy_processor;
        _imagePageRenderOptions = image_page_render_options;
        _imageSaveOptions = image_save_options;
        _logger = logger;
    }

    public PageRenderResult Render(IFilePageReference source_page, IPageRenderContext render_context)
    {
        ImageXInfo imagex_info = ImageInfoQuery.GetImageInfo(_lazyImagXpress.Value, source_page, _logger) as ImageXInfo;

        if (RenderRequired(imagex_info, _imagePageRenderOptions, _imageSaveOptions))
        {
            using ImageX imagex = ImageX.FromFile(_lazyImagXpress.Value, source_page.Path, source_page.PageNumber);

            ResolutionChanger.EnsureImageResolutionIsWithinRange(_lazyProcessor, imagex, imagex_info, _imagePageRenderOptions.ResolutionMinimumLimit, _imagePageRenderOptions.ResolutionMaximumLimit);

            // Bit depth comes from the loaded image after any resolution change, not from the
            // metadata RenderRequired used, so the save options match the image as it is now.
            BitDepthForSaving bit_depth = new BitDepthForSaving(imagex);
            SaveOptions save_options = _imageSaveOptions.SelectSaveOptions(bit_depth.Query());

            imagex.Save(_targetPath, save_options);

            return render_context.RenderSuccess(_targetPath);
        }

        // Nothing is written to the target path in this branch; the caller gets back the original
        // page reference.
        return render_context.RenderSuccess(source_page);
    }


    /// <summary>
    /// Returns true on the first reason to re-encode. The reasons are a resolution outside the
    /// limits, a TIFF target whose compression differs from the source, or a JPEG target whose
    /// luminance or chrominance setting is anything other than 10. Any other format, or a page that
    /// passes every check, gives false.
    /// </summary>
    private static bool RenderRequired(ImageXInfo imagex_info, RenderImageToImageOptions render_options, ImageSaveOptions image_save_options)
    {
        Drawing.Dpi resolution = imagex_info.Dpi;
        var minimum_resolution = render_options.ResolutionMinimumLimit;
        var maximum_resolution = render_options.ResolutionMaximumLimit;

        Drawing.Dpi new_resolution = ResolutionChanger.LimitResolution(resolution, minimum_resolution, maximum_resolution);
        if (!Drawing.Dpi.ValueEquals(resolution, new_resolution))
        {
            return true;
        }

        SaveOptions save_options = image_save_options.SelectSaveOptions(imagex_info.ImageBPP);
        switch (save_options.Format)
        {
            case ImageXFormat.Tiff:
                if (SavingUsingDifferentCompression(imagex_info, save_options))
                {
                    return true;
                }

                break;

            case ImageXFormat.Jpeg:
                if ((save_options.Jpeg.Luminance != 10) || (save_options.Jpeg.Chrominance != 10))
                {
                    return true;
                }

                break;
        }

        return false;
    }

    private static bool SavingUsingDifferentCompression(ImageXInfo imagex_info, SaveOptions save_options)
    {
        return save_options.Tiff.Compression != imagex_info.Compression;
    }
}
