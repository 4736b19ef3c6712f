/*
 * Rasterises one PDF page to a TIFF stream for OCR, choosing a resolution from the page's images,
 * its physical size and the OCR size limits. The resolution starts at the configured target. When
 * images cover most of the page it follows the images' own DPI, it is then capped for large paper
 * sizes, and it is stepped down while the pixel size exceeds the bitonal limit. The colour model
 * is chosen last: RGB if the final size fits the colour limit, otherwise bitonal. The result
 * carries the chosen DPI and the rasteriser's pixel size.
 */
using UnitConverter = PriraTor.Pdf.UnitConverter;
using PriraTor.Configuration.Models;
using PriraTor.Core.Recognition;
using PriraTor.Drawing;
using PriraTor.Pdf;
using PriraTor.Pdf.Toolkits.Mivoza;
using PriraTor.Primitives.Extensions;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using PriraTor.Documents.Abstractions;

namespace PriraTor.Core.Documents.Renderers.Pdfs;

public class RasterisePdfPageToTiffForOcr
{
    private readonly ILogger _logger;
    private readonly int _targetResolution;
    private readonly OcrLimitValidator _ocrLimits;

    public RasterisePdfPageToTiffForOcr(ILogger logger, int target_resolution, OcrLimitValidator ocr_limits)
    {
        _logger = logger;
        _targetResolution = target_resolution;
        _ocrLimits = ocr_limits;
    }

    public RasterPageDetails Rasterise(IFilePageReference page,
                                PdfPage pdf_page, Stream output_stream)
    {
        var image_inspector = pdf_page.GetImageInspector();
        var page_info = pdf_page.GetInfo();

        // The reader takes a zero-based page index, hence PageNumber - 1.
        var images_query = new PdfPageImageDetailsReader(page.PageNumber - 1,
                                                         page_info,
                                                         image_inspector,
                                                         _logger).Query();

        var target_resolution = _targetResolution;
        // Above 90% image coverage, the images' suggested DPI is used, clamped between 75 and the
        // configured target. When the two axes differ, the lower one wins: a suggested 300x200
        // with a target of 300 gives 200.
        if (images_query.PercentOfPageArea > 0.9)
        {
            var suggested_dpi = images_query.SuggestedDpi;
            suggested_dpi = Dpi.Min(suggested_dpi, new Dpi(_targetResolution));
            suggested_dpi = Dpi.Max(suggested_dpi, new Dpi(75));

            target_resolution = Math.Min(suggested_dpi.Horizontal,
                                         suggested_dpi.Vertical);
            _logger.LogDebug("Dpi suggested by image(s) on the page is {resolution}", target_resolution);
        }

        // CropBox is measured in points at 72 per inch, so a 612 by 792 point page is 8.5 by 11
        // inches.
        var width_inches = UnitConverter.PointsToInches(page_info.CropBox.Width, 72);
        var height_inches = UnitConverter.PointsToInches(page_info.CropBox.Height, 72);

        // Pages larger than A1 are capped at 100 DPI and pages larger than A3 at 200 DPI; smaller
        // pages keep the resolution chosen above.
        if (PaperSizeComparison.SizeIsLargerThanPaperSize(width_inches,
                                                          height_inches,
                                                          PaperSizes.A1))
        {
            target_resolution = Math.Min(target_resolution, 100);
        }
        else if (PaperSizeComparison.SizeIsLargerThanPaperSize(width_inches,
                                                               height_inches,
                                                               PaperSizes.A3))
        {
            target_resolution = Math.Min(target_resolution, 200);
        }

        // Ceiling rounds partial pixels up: 8.5 inches at 300 DPI gives 2550 pixels.
        long target_width = Convert.ToInt64(Math.Ceiling(width_inches * target_resolution));
        long target_height = Convert.ToInt64(Math.Ceiling(height_inches * target_resolution));

        // Steps down while the bitonal limit is exceeded: an exact multiple of 100 drops by 100,
        // and any other value is first rounded to a multiple, so 300 goes to 200 and then 100. The
        // loop stops at 100 DPI even if the size is still over the limit.
        while ((target_resolution > 100) && (!_ocrLimits.DimensionsAreWithinBitonalLimit(target_width, target_height)))
        {
            if (target_resolution.RoundToNearest(100) == target_resolution)
            {
                target_resolution -= 100;
            }
            else
            {
                target_resolution = target_resolution.RoundToNearest(100);
            }

            target_width = Convert.ToInt64(Math.Ceiling(width_inches * target_resolution));
            target_height = Convert.ToInt64(Math.Ceiling(height_inches * target_resolution));
        }

        _logger.LogDebug("Using Dpi of {resolution}", target_resolution);
        IRasterisePage rasterizer = pdf_page.GetRasterizer();

        // The colour limit is checked against the final size; a page too large for colour is
        // rendered bitonal.
        var color_model = _ocrLimits.DimensionsAreWithinColourLimit(target_width,
                                                                     target_height) ?
                                RasteriseColourModels.RGB :
                                RasteriseColourModels.Bitonal;

        // IncludeAnnotations draws annotations into the image along with the page content.
        var options = new RasteriseOptions
        {
            IncludeAnnotations = true,
            Resolution = new Dpi(target_resolution),
            ColourModel = color_model
        };


        // The returned pixel size comes from the rasteriser, not from the computed target_width
        // and target_height.
        var size = rasterizer.RasteriseToTiff(output_stream, options);

        return new RasterPageDetails
        {
            Resolution = target_resolution,
            PixelWidth = size.Width,
            PixelHeight = size.Height
        };
    }
}
