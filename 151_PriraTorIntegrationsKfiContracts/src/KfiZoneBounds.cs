/*
 * Represents a zone as a list of points, with a helper that turns a rectangle into its four
 * corners.
 */
using System.Collections.Generic;
using System.Drawing;

namespace PriraTor.Integrations.Kfi.Contracts;

public sealed class KfiZoneBounds
{
    public required IReadOnlyList<PointF> Points { get; init; }

    public static KfiZoneBounds FromDrawingRectangle(RectangleF rectangle)
    {
        // Corners run left-top, left-bottom, right-bottom, right-top. For example, (0,0,10,5)
        // gives (0,0), (0,5), (10,5), (10,0).
        return new KfiZoneBounds
        {
            Points = new PointF[]
            {
                new PointF(rectangle.Left, rectangle.Top),
                new PointF(rectangle.Left, rectangle.Bottom),
                new PointF(rectangle.Right, rectangle.Bottom),
                new PointF(rectangle.Right, rectangle.Top)
            }
        };
    }
}
