// Missing from the shipped part: its resources (Resources.resx and the image it holds) were not shipped. The browse
// dialog's "navigate up" image, drawn here: an arrow pointing up.
using System.Drawing;

namespace PriraTor.Connectors.Sftp.Resources;

internal static class Resources
{
    internal static Bitmap NavigateUp
    {
        get
        {
            var bitmap = new Bitmap(16, 16);
            using var graphics = Graphics.FromImage(bitmap);
            graphics.FillPolygon(Brushes.DimGray, [new Point(8, 2), new Point(14, 8), new Point(10, 8), new Point(10, 14), new Point(6, 14), new Point(6, 8), new Point(2, 8)]);
            return bitmap;
        }
    }
}
