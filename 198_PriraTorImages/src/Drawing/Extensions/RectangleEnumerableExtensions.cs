using System.Drawing;

namespace PriraTor.Drawing.Extensions
{
    public static class RectangleEnumerableExtensions
    {
        /// <summary>
        /// The area that all the rectangles share; empty when there are none or they do not all overlap.
        /// </summary>
        public static Rectangle Intersect(this IEnumerable<Rectangle> rectangles)
        {
            Rectangle? shared = null;
            foreach (var rectangle in rectangles)
            {
                shared = shared.HasValue ? Rectangle.Intersect(shared.Value, rectangle) : rectangle;
            }
            return shared ?? Rectangle.Empty;
        }
    }
}
