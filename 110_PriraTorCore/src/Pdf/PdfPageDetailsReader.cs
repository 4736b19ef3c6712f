/*
 * Works out, for one PDF page, the colour type, import resolution and pixel size at which the page
 * should be imported, and logs the outcome. Read is the entry point. When a colour mode is forced
 * and the minimum and maximum resolutions are one fixed value, it only computes the size.
 * Otherwise GetPdfPageDetails combines several inputs: the range limiter, an image inspection of
 * the page, resolution smoothing, text styles and, if still needed, a low-resolution test render.
 * Colour decisions rely on the PdfColourTypes ordering Bitonal < Grayscale < Colour, and a colour
 * is only ever raised, never lowered.
 */
using UnitConverter = PriraTor.Pdf.UnitConverter;
using System;
using System.Linq;
using System.IO;
using Microsoft.Extensions.Logging;
using Drarivan.ImagXpressSdk;
using PriraTor.Pdf;
using PriraTor.Core.Common;
using PriraTor.Pdf.Toolkits.Mivoza;
using PriraTor.Images.Drarivan;
using PriraTor.Pdf.Text;
using PriraTor.Primitives.Extensions;
using PriraTor.Drawing;

namespace PriraTor.Core.Pdf
{
    internal sealed class PdfPageDetailsReader
    {
        private readonly ILogger _logger;
        /// <summary>
        /// Any value other than AutoDetect forces the final colour type in Read, overriding
        /// whatever detection found.
        /// </summary>
        private readonly PdfImportColourTypes _colourConversion;
        /// <summary>
        /// The configured minimum and maximum import resolutions. When both are equal and not
        /// empty, that single resolution is used as the page resolution.
        /// </summary>
        private readonly Dpi _importResolutionMin;
        private readonly Dpi _importResolutionMax;
        /// <summary>
        /// Supplies the per-page minimum and maximum resolution that GetPdfPageDetails clamps the
        /// suggested resolution into.
        /// </summary>
        private readonly IPdfPageImportDpiRangeLimiter _importDpiRangeLimiter;

        public PdfPageDetailsReader(ILogger logger, PdfImportColourTypes colour_conversion, Dpi import_resolution_min, Dpi import_resolution_max, IPdfPageImportDpiRangeLimiter import_dpi_range_limiter)
        {
            _logger = logger;
            _colourConversion = colour_conversion;
            _importResolutionMin = import_resolution_min;
            _importResolutionMax = import_resolution_max;
            _importDpiRangeLimiter = import_dpi_range_limiter;
        }

        /// <summary>
        /// The zero resolution and size in the initial result are placeholders; one of the two
        /// branches below always replaces the size. page_index is zero-based and is shown one-based
        /// in log messages.
        /// </summary>
        public PdfPageDetails Read(PdfPage pdf_page, int page_index)
        {
            var result = new PdfPageDetails
                         {
                             Colour = PdfColourTypes.Colour,
                             Resolution = new Dpi(0),
                             Width = 0,
                             Height = 0
                         };
            PageInfo page_info = pdf_page.GetInfo();

            // Fast path: with a forced colour mode and a fixed resolution there is nothing to
            // detect, so the page is never inspected and the size comes straight from the media
            // box at that resolution.
            if (_colourConversion != PdfImportColourTypes.AutoDetect && 
                _importResolutionMin.ValueEquals(_importResolutionMax) &&
                !_importResolutionMin.IsEmpty)
            { 
                result.Colour = PdfColourTypes.Colour;
                result.Width = UnitConverter.PointsToPixels(page_info.MediaBox.Width, _importResolutionMin.Horizontal, page_info.UserSpaceResolution);
                result.Height = UnitConverter.PointsToPixels(page_info.MediaBox.Height, _importResolutionMin.Vertical, page_info.UserSpaceResolution);
            }
            else
            {
                // The out parameter replaces the whole initial result, including its colour and
                // resolution. The bool it returns is not consulted here.
                GetPdfPageDetails(pdf_page, page_index, page_info, out result);
            }
            
            // Runs after detection, so a forced mode wins over any detected colour. AutoDetect
            // matches no case and keeps the detected value.
            switch (_colourConversion)
            {
                case PdfImportColourTypes.Bitonal:
                    result.Colour = PdfColourTypes.Bitonal;
                    break;
                case PdfImportColourTypes.Grayscale:
                    result.Colour = PdfColourTypes.Grayscale;
                    break;
                case PdfImportColourTypes.Colour:
                    result.Colour = PdfColourTypes.Colour;
                    break;
            }

            // A fixed configured resolution is always reported as the result's resolution. In the
            // fast path this is where the resolution gets set, because that branch only fills in
            // the size.
            if (!_importResolutionMin.IsEmpty && _importResolutionMin.ValueEquals(_importResolutionMax))
            {
                result.Resolution = _importResolutionMin.Clone();
            }

            var pageWidthInInches = UnitConverter.PointsToInches(page_info.MediaBox.Width, page_info.UserSpaceResolution);
            var pageHeightInInches = UnitConverter.PointsToInches(page_info.MediaBox.Height, page_info.UserSpaceResolution);
            var effectiveResolutionMessage = $"PDF Page #{page_index + 1}, Width = {pageWidthInInches:0.00} inches, Height = {pageHeightInInches:0.00} inches, Resolution = {Dpi.Format(result.Resolution)}, {result.Colour}";
            _logger.LogInformation(effectiveResolutionMessage);

            return result;
        }

        /// <summary>
        /// Returns true once every step has succeeded. On any exception it logs the error, falls
        /// back to 200 dpi with the size computed at that resolution, keeps whatever colour had
        /// been reached so far, and returns false.
        /// </summary>
        private bool GetPdfPageDetails(PdfPage pdf_page, int page_index, PageInfo pdf_page_info, out PdfPageDetails page_details)
        {
            // Defaults start at bitonal and 200 dpi. Later steps only raise the colour from here.
            page_details.Resolution = new Dpi(200);
            page_details.Colour = PdfColourTypes.Bitonal;
            page_details.Width = 0;
            page_details.Height = 0;
            
            try
            {
                (Dpi import_resolution_min, Dpi import_resolution_max) = _importDpiRangeLimiter.Execute(pdf_page_info);

                IPageImageInspector pageImageInspector = pdf_page.GetImageInspector();
                PdfPageImagesQueryResult result = new PdfPageImageDetailsReader(page_index, pdf_page_info, pageImageInspector, _logger).Query();
                PdfColourTypes images_max_colour_type = result.MaxColourType;

                // An image with a richer colour type than the current one raises the page's colour
                // to match it.
                if (images_max_colour_type > page_details.Colour)
                {
                    page_details.Colour = images_max_colour_type;
                }
                
                Dpi suggested_resolution = result.SuggestedDpi;
                // Square 72 and 96 dpi suggestions are kept exactly. Every other suggestion is
                // rounded to a neater value before range checking.
                if (DpiShouldBeSmoothed(suggested_resolution))
                {
                    suggested_resolution = SmoothResolution(suggested_resolution);
                }

                // More than 0.9 of the page area covered by images marks the page as mostly image.
                // Such a page skips the test render and the 200 dpi floor.
                var is_page_mostly_image = result.PercentOfPageArea > 0.9;
                PdfTextStyles page_text_colour = PdfTextStyles.None;
                
                // Text styles are only examined when the page is below 200 dpi on either axis or
                // not yet full colour; otherwise the page is already at its best settings.
                if ((suggested_resolution.Horizontal < 200 || suggested_resolution.Vertical < 200 || page_details.Colour != PdfColourTypes.Colour))
                {
                    // A page that is not yet colour only needs to find colour text. A colour page
                    // with low resolution looks for text that is grayscale or better, which later
                    // decides the resolution floor.
                    PdfTextStyles required_colour_check = page_details.Colour != PdfColourTypes.Colour ? PdfTextStyles.Colour : PdfTextStyles.Grayscale;

                    page_text_colour = pdf_page.ExtractTextStyles().FirstOrDefault(ts => ts >= required_colour_check);

                    if (page_details.Colour != PdfColourTypes.Colour && page_text_colour == PdfTextStyles.Colour)
                    {
                        page_details.Colour = PdfColourTypes.Colour;
                    }
                    else if (page_details.Colour == PdfColourTypes.Bitonal && page_text_colour == PdfTextStyles.Grayscale)
                    {
                        page_details.Colour = PdfColourTypes.Grayscale;
                    }

                    // Pages that are still not colour and are mostly text or vector content get a
                    // test render, because their colour may not come from images or text styles.
                    if (page_details.Colour != PdfColourTypes.Colour && !is_page_mostly_image)
                    {
                        _logger.LogInformation($"PDF Page #{page_index + 1} using test render to determine colour type");

                        PdfColourTypes test_colour_type = DetermineColourUsingTestRender(pdf_page.GetRasterizer());
                        if (page_details.Colour < test_colour_type)
                        {
                            page_details.Colour = test_colour_type;
                        }
                    }
                }

                // Built on a clone so the per-axis floors set below do not change the limiter's
                // own minimum.
                Dpi min_allowed_resolution = (import_resolution_min.Clone());

                // With no minimum from the limiter, a page that is not mostly image, or that has
                // grayscale-or-better text, gets a 200 dpi floor, capped by a non-zero maximum.
                // Example: a maximum of 150 gives a floor of 150; a maximum of 0 gives 200.
                if (import_resolution_min.Horizontal == 0)
                {
                    if (!is_page_mostly_image || page_text_colour >= PdfTextStyles.Grayscale)
                    {
                        min_allowed_resolution.Horizontal = import_resolution_max.Horizontal == 0 ? 200 : Math.Min(import_resolution_max.Horizontal, 200);
                    }
                }

                if (import_resolution_min.Vertical == 0)
                {
                    if (!is_page_mostly_image || page_text_colour >= PdfTextStyles.Grayscale)
                    {
                        min_allowed_resolution.Vertical = import_resolution_max.Vertical == 0 ? 200 : Math.Min(import_resolution_max.Vertical, 200);
                    }
                }

                // Because && binds tighter than ||, the maximum only counts when it is positive,
                // so a zero maximum means no upper limit.
                var is_out_of_range = suggested_resolution.Horizontal < min_allowed_resolution.Horizontal || suggested_resolution.Horizontal > import_resolution_max.Horizontal && import_resolution_max.Horizontal > 0;
                var is_out_of_range_vertical = suggested_resolution.Vertical < min_allowed_resolution.Vertical || suggested_resolution.Vertical > import_resolution_max.Vertical && import_resolution_max.Vertical > 0;

                if (is_out_of_range || is_out_of_range_vertical)
                {
                    // Clamps into [minimum, maximum]. Example: suggested 96 with a floor of 200
                    // and a maximum of 600 becomes 200.
                    page_details.Resolution = Dpi.Max(min_allowed_resolution, Dpi.Min(import_resolution_max, suggested_resolution));
                    _logger.LogDebug($"PDF Page #{page_index + 1} using range set resolution of {Dpi.Format(page_details.Resolution)} (was {Dpi.Format(suggested_resolution)})");
                }
                else
                {
                    page_details.Resolution = suggested_resolution.Clone();
                    _logger.LogDebug($"PDF Page #{page_index + 1} Import resolution set to value of {Dpi.Format(page_details.Resolution)}");
                }


                //Rounded It has been removed because you need to keep the original sizing regardless if it is off by 1
                page_details.Width = UnitConverter.PointsToPixels(pdf_page_info.MediaBox.Width, page_details.Resolution.Horizontal, pdf_page_info.UserSpaceResolution);
                // The pixel size always matches the chosen resolution, so a resolution change must
                // come before this step.
                page_details.Height = UnitConverter.PointsToPixels(pdf_page_info.MediaBox.Height, page_details.Resolution.Vertical, pdf_page_info.UserSpaceResolution);
                return true;
            }
            catch (Exception ex)
            {
                // The size is only computed when it is still zero, so a size already set before
                // the exception is kept.
                _logger.LogError($"Get PDF page resolution failed - {ex}");
                page_details.Resolution = new Dpi(200);
                if (page_details.Width == 0)
                {
                    page_details.Width = UnitConverter.PointsToPixels(pdf_page_info.MediaBox.Width, page_details.Resolution.Horizontal, pdf_page_info.UserSpaceResolution);
                }

                if (page_details.Height == 0) 
                {
                    page_details.Height = UnitConverter.PointsToPixels(pdf_page_info.MediaBox.Height, page_details.Resolution.Vertical, pdf_page_info.UserSpaceResolution);
                }
            }

            return false;
        }

        /// <summary>
        /// Square resolutions at these values are treated as exact and are never smoothed.
        /// </summary>
        private static readonly int[] SmoothExcludedResolutions = { 72, 96 };

        /// <summary>
        /// Returns true when the two axes differ, or when the shared value is neither 72 nor 96.
        /// </summary>
        private static bool DpiShouldBeSmoothed(Dpi resolution)
        {
            return resolution.Horizontal != resolution.Vertical || !SmoothExcludedResolutions.Contains(resolution.Horizontal);
        }

        /// <summary>
        /// Always returns a square resolution. Both axes end up with the same value.
        /// </summary>
        private static Dpi SmoothResolution(Dpi resolution)
        {
            // Works on a clone so the caller's Dpi is not modified.
            resolution = resolution.Clone();

            int smooth_degree;

            if (resolution.Horizontal != resolution.Vertical)
            {
                // Axes that differ by at most 10 are rounded separately, and the one that moved
                // less is kept for both axes. If both round to the same value, or the horizontal
                // one moved less, the horizontal result wins.
                if (Math.Abs(resolution.Horizontal - resolution.Vertical) <= 10)
                {
                    // The rounding step is 5 below 100 dpi and 10 from 100 up, so low resolutions
                    // keep finer detail.
                    smooth_degree = Math.Min(resolution.Horizontal, resolution.Vertical) < 100 ? 5 : 10;

                    var hx = resolution.Horizontal.RoundToNearest(smooth_degree);
                    var vx = resolution.Vertical.RoundToNearest(smooth_degree);

                    var hd = Math.Abs(hx - resolution.Horizontal);
                    var vd = Math.Abs(vx - resolution.Vertical);
                    if ((hx == vx) || hd < vd)
                    {
                        resolution.Horizontal = hx;
                        resolution.Vertical = hx;
                    }
                    else
                    {
                        resolution.Horizontal = vx;
                        resolution.Vertical = vx;
                    }

                    return resolution;
                }

                // Axes more than 10 apart take the larger value. Example: 150 x 300 becomes 300 on
                // both axes after rounding with a step of 10.
                resolution.Horizontal = Math.Max(resolution.Horizontal, resolution.Vertical);
            }

            smooth_degree = resolution.Horizontal < 100 ? 5 : 10;

            resolution.Horizontal = resolution.Horizontal.RoundToNearest(smooth_degree);
            resolution.Vertical = resolution.Horizontal;

            return resolution;
        }

        /// <summary>
        /// Returns Bitonal or Grayscale only when the rendered page's histogram is neutral on all
        /// channels. Any non-neutral histogram, or any failure, yields Colour.
        /// </summary>
        private PdfColourTypes DetermineColourUsingTestRender(IRasterisePage page_rasterizer)
        {
            try
            {
                using var iX = new ImagXpressFactory(ExternalLicensingProxy.Instance).Create();
                using var proc = new Processor(iX);
                // A 100 dpi render with annotations included is enough to judge tones, and it
                // keeps the cost of the check low.
                var options = new RasteriseOptions {IncludeAnnotations = true, Resolution = new Dpi(100), ColourModel = RasteriseColourModels.BlackAndWhite};
                using var reader = new MemoryStream();
                page_rasterizer.RasteriseToTiff(reader, options);
                reader.Position = 0;
                using var image = ImageX.FromStream(iX, reader, 1);
                proc.Image = image;
                // Fills per-level pixel counts for each channel. Equal counts on all three
                // channels at every level are treated as a gray image.
                proc.RGBColorCount(out var red_channel, out var green_channel, out var blue_channel);
                var monochrome_image = true;
                // The histogram is folded into 16 buckets. With 256 levels, range is 16, so bucket
                // 0 holds levels 0 to 15.
                var grays_counts = new int[256 / 16];
                var range = red_channel.Length / grays_counts.Length;
                for (var i = 0; i < red_channel.Length && monochrome_image; i++)
                {
                    // Make sure the color channels are equal (i.e. gray scale) if they are not set a flag break out
                    if (red_channel[i] == green_channel[i] && red_channel[i] == blue_channel[i])
                    {
                        // The first level whose counts differ between channels ends the loop
                        // through the monochrome_image flag.
                        grays_counts[i / range] += red_channel[i];
                    }
                    else
                    {
                        monochrome_image = false;
                    }
                }

                if (monochrome_image)
                {
                    var gray_totals = grays_counts.Sum();
                    var black_count_clusters = 2;
                    var number_of_clusters = 4;
                    // Skips the 2 darkest buckets and the 4 lightest: 16 - (2 + 4) leaves 10
                    // mid-tone buckets, 2 through 11.
                    var never_used_clusters = grays_counts.Length - (black_count_clusters + number_of_clusters); // Remove black_count_clusters black pixels are normal
                    // The largest single mid-tone bucket as a percentage of all counted pixels.
                    var midrange_max = grays_counts.Skip(black_count_clusters).Take(never_used_clusters).Max() / Convert.ToDouble(gray_totals) * 100;
                    _logger.LogInformation($"Mid range max shade = {midrange_max}%");
                    // No mid-tone pixels at all means the page is pure black and white.
                    if (midrange_max.Equals(0d))
                    {
                        return PdfColourTypes.Bitonal; // Black and White image
                    }

                    var blacks_count = grays_counts.Take(black_count_clusters).Sum() / Convert.ToDouble(gray_totals) * 100;
                    _logger.LogInformation($"Black range shades = {blacks_count}%");
                    // Mid-tones count as noise when the largest is below half the black share.
                    // Example: black 20% and mid-tone peak 8% gives 8 < 10, so the page is
                    // bitonal.
                    if (midrange_max < blacks_count / 2)
                    {
                        return PdfColourTypes.Bitonal;
                    }

                    return PdfColourTypes.Grayscale; // Grayscale image
                }

                proc.Image = null;
            }
            catch (Exception ex)
            {
                ApplicationInstance.Errors.ProcessException(ex);
                _logger.LogError("{ex}", ex);
            }

            return PdfColourTypes.Colour; // Colour image
        }
    }
}
