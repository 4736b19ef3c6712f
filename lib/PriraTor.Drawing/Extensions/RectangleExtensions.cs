// PriraTor.Drawing: the project's own drawing library, not among the shipped parts; this project holds
// only the types and members that the parts call, written from their callers.
using System.Drawing;

namespace PriraTor.Drawing.Extensions
{
    /// <summary>
    /// Geometry helpers for System.Drawing rectangles, used by the word and line lists.
    /// </summary>
    public static class RectangleExtensions
    {
        /// <summary>
        /// Middle of the rectangle; integer division rounds half the width and height down.
        /// </summary>
        public static Point Center(this Rectangle rectangle)
        {
            return new Point(rectangle.Left + (rectangle.Width / 2), rectangle.Top + (rectangle.Height / 2));
        }
    }
}
