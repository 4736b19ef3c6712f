/*
 * Builds image statistics for one PDF page by asking an inspector for each image's size,
 * resolution and colour type. For each image, the page's media box is converted to pixels at that
 * image's own resolution, so the image and page areas are measured on the same pixel grid. Each
 * image's result is added to one page-level result object that is returned at the end. Any failure
 * is logged and then rethrown, which ends the query.
 */
using System;
using PriraTor.Drawing;
using Microsoft.Extensions.Logging;

namespace PriraTor.Pdf
{
    public class PdfPageImageDetailsReader
    {
        private readonly int _pageIndex;
        private readonly PageInfo _pdfPageInfo;
        private readonly IPageImageInspector _imageInspector;
        private readonly ILogger _logger;

        public PdfPageImageDetailsReader(
            int page_index,
            PageInfo pdf_page_info,
            IPageImageInspector image_inspector,
            ILogger logger)
        {
            _pageIndex = page_index;
            _pdfPageInfo = pdf_page_info;
            _imageInspector = image_inspector;
            _logger = logger;
        }

        public PdfPageImagesQueryResult Query()
        {
            var q_results = new PdfPageImagesQueryResult();

            var image_count = _imageInspector.Count;
            for (var i = 0; i < image_count; i++)
            {
                try
                {
                    var image = _imageInspector.QueryImage(i);
                    // Convert.ToInt32 rounds a fractional resolution to the nearest integer, and a
                    // value exactly halfway goes to the even integer.
                    var dpi = new Dpi
                    {
                        Horizontal = Convert.ToInt32(image.ResolutionX),
                        Vertical = Convert.ToInt32(image.ResolutionY)
                    };
                    var height = image.Height;
                    var width = image.Width;

                    // Page and image numbers are logged one-based.
                    _logger.LogDebug(string.Format("PDF Page #{0}, Image {1}, X-res {2}, Y-res {3}",
                        _pageIndex + 1,
                        i + 1,
                        dpi.Horizontal,
                        dpi.Vertical));

                    // Height uses the vertical resolution and width the horizontal one, so each
                    // page axis matches the image's axis.
                    var pixels_height = UnitConverter.PointsToPixels(
                        _pdfPageInfo.MediaBox.Height,
                        dpi.Vertical,
                        _pdfPageInfo.UserSpaceResolution);
                    var pixels_width = UnitConverter.PointsToPixels(
                        _pdfPageInfo.MediaBox.Width,
                        dpi.Horizontal,
                        _pdfPageInfo.UserSpaceResolution);

                    // The image's width and height are taken as pixel counts and rounded to whole
                    // numbers.
                    var q_result = new PdfImageQueryResult(
                        Convert.ToInt64(width),
                        Convert.ToInt64(height),
                        dpi,
                        image.ColourType,
                        pixels_width,
                        pixels_height);

                    q_results.AddImageResult(q_result);
                }
                catch (Exception ex)
                {
                    _logger.LogDebug(string.Format(
                        "Failed to extract image info for PDF Page #{0}, Image {1} of {2} (using defaults) - {3}",
                        _pageIndex + 1,
                        i + 1,
                        image_count,
                        ex.Message));

                    // Rethrowing means that one failing image aborts the whole page query, and no
                    // partial result is returned.
                    throw;
                }
            }

            return q_results;
        }
    }
}
