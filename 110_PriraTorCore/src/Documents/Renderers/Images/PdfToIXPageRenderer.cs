/*
 * Rasterises a single page of a PDF file into an in-memory ImagXpress image. It opens the file,
 * reads page details through a DPI range limiter, chooses a horizontal and a vertical render
 * resolution and a colour model, and renders to TIFF in a memory stream before loading that into
 * ImageX. A page that raises FontNotSetException is replaced by a blank white image of the page's
 * size. Every other failure is caught, passed to the application error handler, logged and stored
 * on the result with Succeeded false, so callers must check the flag rather than catch.
 */
using Drarivan.ImagXpressSdk;
using PriraTor.Core.Common;
using PriraTor.Core.Pdf;
using PriraTor.Drawing;
using PriraTor.Pdf;
using PriraTor.Pdf.Toolkits.Mivoza;
using PriraTor.Primitives;
using Microsoft.Extensions.Logging;
using System.Drawing;
using PriraTor.Documents.Abstractions;

namespace PriraTor.Core.Documents.Renderers.Images;

/// <summary>
/// PdfToIXPageRenderer - renders a pdf page to an ImagXpress image
/// </summary>
public static class PdfToIXPageRenderer
{
    /// <summary>
    /// The returned result owns the image and must be disposed by the caller. It never throws for
    /// rendering errors.
    /// </summary>
    public static IXPageRenderResult RenderPage(IFilePageReference source_page,
                                                LazyDisposable<ImagXpress> lazy_imagxpress,
                                        RenderPdfToImageOptions render_options,
                                        ILogger logger)
    {
        // The result is created before the try so that the catch can record failures on it.
        var result = new IXPageRenderResult();
        try
        {
            var source_path = source_page.Path;
            // The existence check turns a missing file into a clear FileNotFoundException, which
            // the outer catch records like any other failure.
            if (!File.Exists(source_path))
            {
                throw new FileNotFoundException($"Source file not found: {source_path}");
            }

            // The file stream stays open for the whole render, because the loaded document and its
            // page are used inside this block.
            using (var file_stream = File.OpenRead(source_path))
            {
                // ReSharper disable once UseAwaitUsing
                var pdf_document = file_stream.LoadMivozaDocument(logger);

                // Negative limits are raised to 0 for the range passed to the reader and limiter.
                // Example: a minimum of -50 becomes 0. The raw limits are still used in the
                // resolution choice below.
                Dpi dpi_range_minimum = Dpi.Max(new Dpi(0), render_options.ResolutionMinimumLimit);
                Dpi dpi_range_maximum = Dpi.Max(new Dpi(0), render_options.ResolutionMaximumLimit);

                // Logging only: a single value is reported when the minimum equals the maximum,
                // and a range otherwise. Nothing is logged when both limits are empty.
                if (!render_options.ResolutionMinimumLimit.IsEmpty
                    || !render_options.ResolutionMaximumLimit.IsEmpty)
                {
                    if (render_options.ResolutionMinimumLimit.ValueEquals(render_options.ResolutionMaximumLimit))
                    {
                        logger.LogInformation("PDF Import resolution set to {dpi}",
                                              Dpi.Format(render_options.ResolutionMinimumLimit));
                    }
                    else
                    {
                        logger.LogInformation("PDF Import resolution range set from {min_dpi} to {max_dpi}",
                                              Dpi.Format(render_options.ResolutionMinimumLimit),
                                              Dpi.Format(render_options.ResolutionMaximumLimit));
                    }
                }

                // The resolution starts empty; the horizontal and vertical parts are each set
                // below.
                var options = new RasteriseOptions()
                              {
                                  IncludeAnnotations = true,
                                  Resolution = new Dpi()
                              };

                // PageNumber is 1-based, while the Pages collection is indexed from 0. Example:
                // page 1 reads Pages[0].
                var page_index = source_page.PageNumber - 1;
                var source_mivoza_page = pdf_document.Pages[page_index];

                // The limiter and the reader get the clamped range, so the page's detected
                // resolution can respect the limits.
                var dpi_range_limiter_factory = new PdfPageImportDpiRangeLimiterFactory(logger,
                                                                                        dpi_range_minimum,
                                                                                        dpi_range_maximum);
                var dpi_range_limiter = dpi_range_limiter_factory.Create();
                var pdf_page_reader = new PdfPageDetailsReader(logger,
                                                               render_options.ColourType,
                                                               dpi_range_minimum,
                                                               dpi_range_maximum,
                                                               dpi_range_limiter);

                // The page details supply the detected resolution, the colour type and the width
                // and height used for the blank-page fallback.
                var page_details = pdf_page_reader.Read(source_mivoza_page, page_index);

                // A fixed resolution applies only when the minimum is non-zero and equals the
                // maximum. Otherwise the detected page resolution wins, then the minimum, then the
                // maximum, then 200. Examples: 300/300 gives 300. 0/0 gives the detected value, or
                // 200. 150/300 gives the detected value, or 150 if that is 0.
                if (render_options.ResolutionMinimumLimit.Horizontal == 0
                    || render_options.ResolutionMinimumLimit.Horizontal != render_options.ResolutionMaximumLimit.Horizontal)
                {
                    if (page_details.Resolution.Horizontal > 0)
                    {
                        options.Resolution.Horizontal = page_details.Resolution.Horizontal;
                    }
                    else if (render_options.ResolutionMinimumLimit.Horizontal > 0)
                    {
                        options.Resolution.Horizontal = render_options.ResolutionMinimumLimit.Horizontal;
                    }
                    else if (render_options.ResolutionMaximumLimit.Horizontal > 0)
                    {
                        options.Resolution.Horizontal = render_options.ResolutionMaximumLimit.Horizontal;
                    }
                    else
                    {
                        // This is reached only when there is no detected resolution and neither
                        // limit is positive.
                        options.Resolution.Horizontal = 200; //fallback default if not specified
                    }
                }
                else if (render_options.ResolutionMinimumLimit.Horizontal > 0)
                {
                    options.Resolution.Horizontal = render_options.ResolutionMinimumLimit.Horizontal;
                }
                else
                {
                    // Here the two limits are equal and non-positive, so the maximum is never
                    // positive and 200 is used. Example: -1/-1 gives 200.
                    options.Resolution.Horizontal = render_options.ResolutionMaximumLimit.Horizontal > 0 ? render_options.ResolutionMaximumLimit.Horizontal : 200;
                }

                // The vertical axis follows the same rules as the horizontal one but is decided
                // independently, so the two axes can end up with different resolutions.
                if (render_options.ResolutionMinimumLimit.Vertical == 0
                     || render_options.ResolutionMinimumLimit.Vertical != render_options.ResolutionMaximumLimit.Vertical)
                {
                    if (page_details.Resolution.Vertical > 0)
                    {
                        options.Resolution.Vertical = page_details.Resolution.Vertical;
                    }
                    else if (render_options.ResolutionMinimumLimit.Vertical > 0)
                    {
                        options.Resolution.Vertical = render_options.ResolutionMinimumLimit.Vertical;
                    }
                    else if (render_options.ResolutionMaximumLimit.Vertical > 0)
                    {
                        options.Resolution.Vertical = render_options.ResolutionMaximumLimit.Vertical;
                    }
                    else
                    {
                        options.Resolution.Vertical = 200; //fallback default if not specified
                    }
                }
                else if (render_options.ResolutionMinimumLimit.Vertical > 0)
                {
                    options.Resolution.Vertical = render_options.ResolutionMinimumLimit.Vertical;
                }
                else
                {
                    options.Resolution.Vertical = render_options.ResolutionMaximumLimit.Vertical > 0 ? render_options.ResolutionMaximumLimit.Vertical : 200;
                }

                // There is no default case, so any other colour value leaves ColourModel at
                // whatever RasteriseOptions starts with.
                switch (page_details.Colour)
                {
                    case PdfColourTypes.Bitonal:
                        options.ColourModel = RasteriseColourModels.Bitonal;
                        break;
                    case PdfColourTypes.Colour:
                        options.ColourModel = RasteriseColourModels.Colour;
                        break;
                    case PdfColourTypes.Greyscale:
                        options.ColourModel = RasteriseColourModels.Grayscale;
                        break;
                }

                // render to a stream
                try
                {
                    // The page is rendered into memory rather than to disk. The stream is disposed
                    // once ImageX has been built from its buffer.
                    using (var rendered_stream = new MemoryStream())
                    {
                        source_mivoza_page.GetRasterizer().RasteriseToTiff(rendered_stream,
                                                                            options);

                        // convert to ImageX
                        result.Image = ImageX.FromByteArray(lazy_imagxpress.Value,
                                                            rendered_stream.GetBuffer(),
                                                            1);
                    }
                }
                catch (FontNotSetException)
                {
                    // Only a font failure is recovered here. The page stays in the output as a
                    // blank white image sized from page_details, so the page count is kept.
                    logger.LogWarning("Page {page_number} is corrupt and can not be rendered - replacing with a blank page",
                                            page_index + 1);

                    result.Image = new ImageX(lazy_imagxpress.Value,
                                              page_details.Width,
                                              page_details.Height,
                                              1,
                                              Color.White
                                              );
                }

                // The check covers both a null image and an image without data, so either one
                // becomes a failure recorded by the outer catch.
                if (result.Image is null
                    || result.Image.ImageXData is null)
                {
                    throw new Exception($"Failed to render pdf page {page_index + 1} as a tif image");
                }
                else
                {
                    switch (options.ColourModel)
                    {
                        case RasteriseColourModels.Bitonal:
                            logger.LogDebug("Page processed as Bitonal");
                            break;
                        case RasteriseColourModels.Colour:
                            logger.LogDebug("Page processed as Colour");
                            break;
                        case RasteriseColourModels.Grayscale:
                            logger.LogDebug("Page processed as Grayscale");
                            break;
                    }
                }

                // Succeeded is set only at the end of the try, so any throw above leaves it false.
                result.Succeeded = true;
            } //pdf

        }
        catch (Exception ex)
        {
            // The exception is handled, logged and stored, but not rethrown, so the caller sees
            // only Succeeded false and Exception.
            ApplicationInstance.Errors.ProcessException(ex);
            logger.LogError("{ex}", ex);
            result.Exception = ex;
            result.Succeeded = false;
        }
        // The result is returned whether rendering succeeded or not. On failure, Image may still
        // hold an image, and disposing the result releases it.
        return result;
    }

}
