namespace PriraTor.WebApps.Ocr.Tesseract.Extensions;

using System.Drawing;

public static class RectangleExtensions
{
    /// <summary>
    /// Returns the center position of the Rectangle structure.
    /// </summary>
    public static Point Center(this Rectangle rectangle)
      => new(
          rectangle.Left + (rectangle.Width / 2),
          rectangle.Top + (rectangle.Height / 2));
}
