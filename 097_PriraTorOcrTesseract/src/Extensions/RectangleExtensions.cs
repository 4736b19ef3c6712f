/*
 * Finds a rectangle's midpoint; integer halving rounds odd sizes down, so width 5 at X 0 gives X
 * 2.
 */
using System.Drawing;

namespace PriraTor.Ocr.Tesseract.Extensions
{
    public static class RectangleExtensions
    {
        public static Point Center(this Rectangle rectangle)
        {
            return new Point(rectangle.Left + (rectangle.Width / 2), rectangle.Top + (rectangle.Height / 2));
        }
    }
}
