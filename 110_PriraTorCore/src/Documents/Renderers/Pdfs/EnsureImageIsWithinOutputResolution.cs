    /*
     * Resamples a page image only when its resolution is above the configured maximum, and writes
     * the result to a temporary TIFF. The shared, lazily created ImagXpress instance both reads
     * the page's DPI and loads the page for resampling. The lazily created Processor is passed to
     * the resolution changer. Pages pass through unchanged when no limits are set or when neither
     * axis is above the maximum.
     */
    using Drarivan.ImagXpressSdk;
using PriraTor.Core.Images;
using PriraTor.Documents.Abstractions;
using PriraTor.Images.Drarivan;
using PriraTor.Core.IO;
using PriraTor.Primitives;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Documents.Renderers.Pdfs;

public class EnsureImageIsWithinOutputResolution : IPageRenderStep
{
    private readonly LazyDisposable<ImagXpress> _lazyIX;

    private readonly LazyDisposable<Processor> _lazyProcessor;

    private readonly ImageSaveOptions _imageSaveOptions;

    private readonly ILogger _logger;

    internal EnsureImageIsWithinOutputResolution(
        LazyDisposable<ImagXpress> lazy_ix,
        LazyDisposable<Processor> lazy_processor,
        ImageSaveOptions image_save_options,
        ILogger logger)
    {
        _lazyIX = lazy_ix;
        _lazyProcessor = lazy_processor;
        _imageSaveOptions = image_save_options;
        _logger = logger;
    }

    public PageRenderResult Render(IFilePageReference source_page, IPageRenderContext render_context)
    {
        PdfPageRenderOptions render_options = ((PdfDocumentRenderOptions)render_context.DocumentRenderOptions).PageRenderOptions;

        // With both limits empty there is nothing to enforce, so the page image is never opened.
        if (render_options.ResolutionMinimumLimit.IsEmpty && render_options.ResolutionMaximumLimit.IsEmpty)
        {
            return render_context.RenderSuccess(source_page);
        }

        var image_info = ImageInfoQuery.GetImageInfo(_lazyIX.Value, source_page, _logger);

        ResolutionChanger.LimitResolution(image_info.Dpi,
            render_options.ResolutionMinimumLimit,
            render_options.ResolutionMaximumLimit);

        // Resampling happens only when at least one axis is above the maximum. A 600x600 page with
        // a 300x300 maximum is resampled, while a 200x300 page passes through even when a minimum
        // limit is set.
        if (render_options.ResolutionMaximumLimit.Horizontal >= image_info.Dpi.Horizontal &&
            render_options.ResolutionMaximumLimit.Vertical >= image_info.Dpi.Vertical)
        {
            return render_context.RenderSuccess(source_page);
        }

        string output_file_path = render_context.GenerateTempFilePath("tif");

        try
        {
            using (ImageX image = ImageX.FromFile(_lazyIX.Value, source_page.Path, source_page.PageNumber))
            {
                ResolutionChanger.EnsureImageResolutionIsWithinRange(_lazyProcessor,
                    image,
                    image_info,
                    render_options.ResolutionMinimumLimit,
                    render_options.ResolutionMaximumLimit);

                // The save options are chosen from the bit depth of the image after resampling.
                image.Save(output_file_path, _imageSaveOptions.SelectSaveOptions(new BitDepthForSaving(image).Query()));
            }

            return render_context.RenderSuccess(output_file_path, 1);
        }
        finally
        {
            FileDeleter.Instance.Delete(output_file_path);
        }
    }
}
