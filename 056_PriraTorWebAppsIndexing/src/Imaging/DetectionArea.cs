/*
 * Records which page a detected region is on and the polygon outlining it, with a helper that
 * converts a pixel point to inches.
 */
using System.Drawing;

namespace PriraTor.WebApps.Indexing.Imaging;

internal class DetectionArea
{
    public int PageNumber { get; set; }
    public PointF[] BoundingPolygon { get; set; }

    public DetectionArea(int pageNumber, PointF[] boundingPolygon)
    {
        PageNumber = pageNumber;
        BoundingPolygon = boundingPolygon;
    }

    /// <summary>
    /// Divides each coordinate by the DPI of its own axis: (300, 150) at 150×100 DPI gives (2,
    /// 1.5).
    /// </summary>
    public static PointF ConvertPixelsToInches(Point point, SizeF dpi)
    {
        return new PointF(point.X / dpi.Width, point.Y / dpi.Height);
    }
}
