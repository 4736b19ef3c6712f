// PriraTor.Drawing: the project's own drawing library, not among the shipped parts; this project holds
// only the types and members that the parts call, written from their callers.
using System.Drawing;

namespace PriraTor.Drawing.Extensions
{
    /// <summary>
    /// Geometry helpers for System.Drawing points, used by discovery to rank candidates by nearness.
    /// </summary>
    public static class PointExtensions
    {
        /// <summary>
        /// Straight-line (Euclidean) distance between two points.
        /// </summary>
        /// <summary>
        /// The point mirrored through the origin, e.g. to undo an offset (added for the build).
        /// </summary>
        public static Point Invert(this Point point) => new Point(-point.X, -point.Y);

        public static double DistanceTo(this Point point, Point other)
        {
            double dx = other.X - point.X;
            double dy = other.Y - point.Y;
            return Math.Sqrt((dx * dx) + (dy * dy));
        }
    
        /// <summary>How far the other point lies to the right (negative: to the left).</summary>
        public static int HorizontalDistanceTo(this Point point, Point other) => other.X - point.X;

        /// <summary>How far the other point lies below (negative: above).</summary>
        public static int VerticalDistanceTo(this Point point, Point other) => other.Y - point.Y;

        /// <summary>Reading order: the higher point first, then the one further left.</summary>
        public static int CompareTo(this Point point, Point other)
        {
            var vertical = point.Y.CompareTo(other.Y);
            return vertical != 0 ? vertical : point.X.CompareTo(other.X);
        }
}
}
