using System.Drawing;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.Core.Common;

namespace Server.Tests.PriraTorCore;

/// <summary>
/// A zone's corner is estimated from found registration points, scaled by their spacing.
/// </summary>
public class RegistrationPointScaleTests
{
    [Fact]
    public void Axis_the_points_are_too_close_on_to_measure_keeps_the_current_scale()
    {
        // The points are 400 apart vertically but only 20 horizontally, under 10% of the page width.
        Point[] original = [new Point(100, 100), new Point(120, 500)];
        Point[] found = [new Point(100, 100), new Point(120, 500)];

        Assert.True(Point_Code.GetAverageZoneTopLeftCornerEstimate(original, found, new Point(300, 300), new PointF(2.0f, 2.0f),
            new Size(1000, 1000), NullLogger.Instance, out _, out var scale));
        Assert.Equal(new PointF(2.0f, 1.0f), scale);
    }
}
