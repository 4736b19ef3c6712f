/*
 * Checks that turning a drawing rectangle into zone bounds yields its four corners in one fixed
 * order.
 */
using System.Drawing;
using PriraTor.Integrations.Kfi.Contracts;

namespace Integrations.Tests._151_PriraTorIntegrationsKfiContracts;

public class KfiZoneBoundsTests
{
    [Fact]
    public void Rectangle_corners_run_top_left_bottom_left_bottom_right_top_right()
    {
        var bounds = KfiZoneBounds.FromDrawingRectangle(new RectangleF(10, 20, 30, 40));

        // Origin (10, 20) with width 30 and height 40 puts the far edges at x = 40 and y = 60.
        Assert.Equal([new PointF(10, 20), new PointF(10, 60), new PointF(40, 60), new PointF(40, 20)], bounds.Points);
    }
}
