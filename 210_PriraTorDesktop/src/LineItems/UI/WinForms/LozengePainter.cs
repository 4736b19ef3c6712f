using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace PriraTor.Desktop.LineItems.UI.WinForms;

/// <summary>
/// Draws the rounded "lozenge" that marks an output column header while a new mapping is made, and the drag
/// cursor that carries a source cell's value as a lozenge.
/// </summary>
internal sealed class LozengePainter : IDisposable
{
    /// <summary>Frees the last drag cursor.</summary>
    public void Dispose()
    {
        CustomDragCursor?.Dispose();
        CustomDragCursor = null;
    }

    /// <summary>Gap, in pixels, between a cell's bounds and the lozenge drawn in it.</summary>
    public const int LozengePadding = 2;

    private static readonly Color FillColour = Color.FromArgb(204, 228, 247);
    private static readonly Color BorderColour = Color.FromArgb(0, 120, 215);

    /// <summary>The cursor made by the last <see cref="DrawDraggableLozenge"/>; null before the first.</summary>
    public Cursor? CustomDragCursor { get; private set; }

    public void DrawLozenge(Graphics graphics, int x, int y, int width, int height)
    {
        if (width <= 0 || height <= 0)
        {
            return;
        }

        var old_mode = graphics.SmoothingMode;
        graphics.SmoothingMode = SmoothingMode.AntiAlias;
        using (var path = LozengePath(new Rectangle(x, y, width, height)))
        using (var brush = new SolidBrush(FillColour))
        using (var pen = new Pen(BorderColour))
        {
            graphics.FillPath(brush, path);
            graphics.DrawPath(pen, path);
        }
        graphics.SmoothingMode = old_mode;
    }

    /// <summary>Makes <see cref="CustomDragCursor"/> a lozenge holding the dragged text.</summary>
    public void DrawDraggableLozenge(string text, Font font)
    {
        var text_size = TextRenderer.MeasureText(text, font);
        int width = text_size.Width + 4 * LozengePadding + text_size.Height;
        int height = text_size.Height + 2 * LozengePadding;

        using var bitmap = new Bitmap(width + 1, height + 1);
        using (var graphics = Graphics.FromImage(bitmap))
        {
            graphics.Clear(Color.Transparent);
            DrawLozenge(graphics, 0, 0, width, height);
            TextRenderer.DrawText(graphics, text, font, new Rectangle(0, 0, width, height), Color.Black,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }

        var old_cursor = CustomDragCursor;
        CustomDragCursor = new Cursor(bitmap.GetHicon());
        old_cursor?.Dispose();
    }

    private static GraphicsPath LozengePath(Rectangle bounds)
    {
        int diameter = Math.Min(bounds.Height, bounds.Width);
        var path = new GraphicsPath();
        path.AddArc(bounds.Left, bounds.Top, diameter, diameter, 90, 180);
        path.AddArc(bounds.Right - diameter, bounds.Top, diameter, diameter, 270, 180);
        path.CloseFigure();
        return path;
    }
}
