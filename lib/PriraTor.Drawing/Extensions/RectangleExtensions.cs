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

        // Added for the build from Core's callers.

        /// <summary>
        /// True when the rectangle has a width and a height.
        /// </summary>
        public static bool HasSize(this Rectangle rectangle) => rectangle.Width > 0 && rectangle.Height > 0;

        /// <summary>
        /// Width times height, in the rectangle's units.
        /// </summary>
        public static long Area(this Rectangle rectangle) => (long)rectangle.Width * rectangle.Height;

        /// <summary>
        /// True when this rectangle covers more than half of the other one's area.
        /// </summary>
        public static bool MostlyCovers(this Rectangle rectangle, Rectangle other)
        {
            var overlap = Rectangle.Intersect(rectangle, other);
            return other.HasSize() && overlap.HasSize() && overlap.Area() * 2 > other.Area();
        }

        /// <summary>
        /// The size scaled axis by axis: width times width, height times height.
        /// </summary>
        public static SizeF Multiply(this SizeF size, SizeF factor) => new SizeF(size.Width * factor.Width, size.Height * factor.Height);

        /// <summary>
        /// The smallest rectangle holding both.
        /// </summary>
        public static Rectangle Union(this Rectangle rectangle, Rectangle other) => Rectangle.Union(rectangle, other);

        /// <summary>
        /// Moves the top edge by <paramref name="top_offset"/> (the bottom edge stays) and then the
        /// bottom edge by <paramref name="height_offset"/>.
        /// </summary>
        public static Rectangle StretchVertically(this Rectangle rectangle, int top_offset, int height_offset) =>
            new Rectangle(rectangle.X, rectangle.Y + top_offset, rectangle.Width, rectangle.Height - top_offset + height_offset);

        /// <summary>A copy of the rectangle moved by the offsets; the rectangle itself is left as it is.</summary>
        public static Rectangle OffsetAsNew(this Rectangle rectangle, int x_offset, int y_offset) =>
            new Rectangle(rectangle.X + x_offset, rectangle.Y + y_offset, rectangle.Width, rectangle.Height);

        /// <summary>
        /// Moves the left edge by <paramref name="left_offset"/> (the right edge stays) and then the
        /// right edge by <paramref name="width_offset"/>.
        /// </summary>
        public static Rectangle StretchHorizontally(this Rectangle rectangle, int left_offset, int width_offset) =>
            new Rectangle(rectangle.X + left_offset, rectangle.Y, rectangle.Width - left_offset + width_offset, rectangle.Height);

        /// <summary>
        /// The smallest rectangle holding all of them; empty when there are none.
        /// </summary>
        public static Rectangle Union(this System.Collections.Generic.IEnumerable<Rectangle> rectangles)
        {
            Rectangle? union = null;
            foreach (var rectangle in rectangles)
            {
                union = union.HasValue ? Rectangle.Union(union.Value, rectangle) : rectangle;
            }
            return union ?? Rectangle.Empty;
        }
    
        /// <summary>The top-left corner.</summary>
        public static Point TopLeft(this Rectangle rectangle) => new Point(rectangle.Left, rectangle.Top);

        /// <summary>The bottom-left corner.</summary>
        public static Point BottomLeft(this Rectangle rectangle) => new Point(rectangle.Left, rectangle.Bottom);

        /// <summary>The rectangle's extent from top to bottom.</summary>
        public static ValueRange VerticalRange(this Rectangle rectangle) => new ValueRange(rectangle.Top, rectangle.Bottom);

        /// <summary>The rectangle's extent from left to right.</summary>
        public static ValueRange HorizontalRange(this Rectangle rectangle) => new ValueRange(rectangle.Left, rectangle.Right);
    }

    /// <summary>
    /// An extent along one axis, from Start to End.
    /// </summary>
    public readonly record struct ValueRange(double Start, double End)
    {
        public double Mean() => (Start + End) / 2;
}
}
