// Written for the build: the search panels' button images (add, edit, remove, expand, collapse), drawn in code.
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PriraTor.Connectors.VelviNix.Ecm.UI.Resources;

/// <summary>
/// Draws 16×16 button images with antialiasing at runtime.
/// </summary>
internal static class Icons
{
    private const int SIZE = 16;

    /// <summary>
    /// Each read of a property draws a new Bitmap, so repeated reads return distinct images that
    /// the caller owns. The Add plus runs from 3 to 13 on both axes, crossing at the centre, 8.
    /// </summary>
    public static Image Add => Draw(g => { g.DrawLine(Pens.Green, 8, 3, 8, 13); g.DrawLine(Pens.Green, 3, 8, 13, 8); });

    public static Image Remove => Draw(g => { g.DrawLine(Pens.DarkRed, 4, 4, 12, 12); g.DrawLine(Pens.DarkRed, 12, 4, 4, 12); });

    public static Image Edit => Draw(g => { g.DrawLine(Pens.Black, 3, 13, 13, 3); g.DrawLine(Pens.Black, 3, 13, 6, 13); });

    /// <summary>
    /// Expand points down (apex at y 11) and Collapse points up (apex at y 5), on the same 4 to 12
    /// base width.
    /// </summary>
    public static Image Expand => Draw(g => g.FillPolygon(Brushes.Black, new[] { new Point(4, 6), new Point(12, 6), new Point(8, 11) }));

    public static Image Collapse => Draw(g => g.FillPolygon(Brushes.Black, new[] { new Point(4, 10), new Point(12, 10), new Point(8, 5) }));

    /// <summary>
    /// A new Bitmap starts fully transparent, so only the painted strokes show. The Graphics is
    /// disposed before returning so that drawing on the bitmap is finished.
    /// </summary>
    private static Image Draw(Action<Graphics> paint)
    {
        var bitmap = new Bitmap(SIZE, SIZE);

        using (var graphics = Graphics.FromImage(bitmap))
        {
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            paint(graphics);
        }

        return bitmap;
    }
}
