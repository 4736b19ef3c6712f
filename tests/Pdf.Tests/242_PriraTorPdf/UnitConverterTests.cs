/*
 * Checks that PointsToPixels truncates 100 points at 200 dpi (277.8) to 277, and that a zero or
 * negative points-per-inch falls back to 72.
 */
using PriraTor.Pdf;

namespace Pdf.Tests.Pdf;

public class UnitConverterTests
{
    [Fact]
    public void Points_become_whole_pixels_truncated_and_a_bad_points_per_inch_falls_back_to_72()
    {
        Assert.Equal(277, UnitConverter.PointsToPixels(100, 200));
        Assert.Equal(277, UnitConverter.PointsToPixels(100, 200, 0));
        Assert.Equal(144.0, UnitConverter.InchesToPoints(2, -1));
    }
}
