/*
 * Implements the page-import DPI limiter without looking at the page: Execute returns the minimum
 * and maximum resolutions given to the constructor, unchanged, for every page.
 */
using PriraTor.Drawing;
using PriraTor.Pdf;

namespace PriraTor.Core.Pdf;

class PassThroughDpiRangeLimiter : IPdfPageImportDpiRangeLimiter
{
    private readonly Dpi _resolutionMin;
    private readonly Dpi _resolutionMax;

    public PassThroughDpiRangeLimiter(Dpi resolution_min, Dpi resolution_max)
    {
        _resolutionMin = resolution_min;
        _resolutionMax = resolution_max;
    }

    public (Dpi MinimumResolution, Dpi MaximumResolution) Execute(PageInfo page_info)
    {
        return (MinimumResolution: _resolutionMin, MaximumResolution: _resolutionMax);
    }
}
