using UnitConverter = PriraTor.Pdf.UnitConverter;
using System;
using PriraTor.Drawing;
using PriraTor.Pdf;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Pdf;

public class LargeFormatDpiRangeLimiter : IPdfPageImportDpiRangeLimiter
{
    /// <summary>
    /// Large format pages have their maximum resolution capped at this DPI.
    /// </summary>
    private const int LARGE_FORMAT_MAXIMUM_DPI = 200;
    private const PaperSizes LARGE_FORMAT_PAPER_SIZE_THRESHOLD = PaperSizes.A2;

    private readonly ILogger _logger;
    private readonly Dpi _resolutionMin;
    private readonly Dpi _resolutionMax;

    public LargeFormatDpiRangeLimiter(ILogger logger, Dpi resolution_min, Dpi resolution_max)
    {
        _logger = logger;
        _resolutionMin = resolution_min;
        _resolutionMax = resolution_max;
    }

    public (Dpi MinimumResolution, Dpi MaximumResolution) Execute(PageInfo page_info)
    {
        var height_in_inches = Convert.ToDecimal(UnitConverter.PointsToInches(page_info.MediaBox.Height, page_info.UserSpaceResolution));

        var is_large_format = PaperSizeComparison.SizeIsLargerThanPaperSize(Convert.ToDecimal(UnitConverter.PointsToInches(page_info.MediaBox.Width, page_info.UserSpaceResolution)), height_in_inches, LARGE_FORMAT_PAPER_SIZE_THRESHOLD);
        // A max of 0 on either axis is treated as unlimited, so it is capped as well.
        if (is_large_format && (_resolutionMax.Horizontal > LARGE_FORMAT_MAXIMUM_DPI || _resolutionMax.Horizontal == 0 || _resolutionMax.Vertical > LARGE_FORMAT_MAXIMUM_DPI || _resolutionMax.Vertical == 0))
        {
            // The detected paper size is considered "Large Format" and the resolution is being capped
            // at the value determined by LARGE_FORMAT_MAXIMUM_DPI so we can minimise memory footprint at high DPIs

            var new_resolution_max = new Dpi(LARGE_FORMAT_MAXIMUM_DPI);
            // Keeps the cap from falling below a configured minimum: min 300 and cap 200 give max
            // 300.
            if (!_resolutionMin.IsEmpty)
                new_resolution_max = Dpi.Max(_resolutionMin, new_resolution_max);

            _logger.LogDebug("Limiting max PDF import resolution to {Dpi} for large format page", Dpi.Format(new_resolution_max));

            // Clamping the minimum keeps min no greater than max.
            return (MinimumResolution: Dpi.Min(_resolutionMin, new_resolution_max), MaximumResolution: new_resolution_max);
        }

        // If we haven't applied a special limit then just return the original range
        return (MinimumResolution: _resolutionMin, MaximumResolution: _resolutionMax);
    }
}
