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
        public static double DistanceTo(this Point point, Point other)
        {
            double dx = other.X - point.X;
            double dy = other.Y - point.Y;
            return Math.Sqrt((dx * dx) + (dy * dy));
        }
    }
}
