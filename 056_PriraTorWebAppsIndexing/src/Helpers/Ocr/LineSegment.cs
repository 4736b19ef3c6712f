using System.Numerics;

namespace PriraTor.WebApps.Indexing.Helpers.Ocr
{
    public struct LineSegment
    {
        public LineSegment(Vector2 start, Vector2 end)
        {
            Start = start;
            End = end;
        }

        public Vector2 Start { get; }

        public Vector2 End { get; }

        public float Distance => Vector2.Distance(Start, End);

        /// <summary>
        /// Degrees in -180..180 from Start to End. Where Y grows down the page, a positive angle
        /// slopes downward.
        /// </summary>
        public double Angle
        {
            get
            {
                var d = End - Start;
                return Math.Atan2(d.Y, d.X) * (180.0 / Math.PI);
            }
        }

        /// <summary>
        /// Calculate the shortest distance between a line segment and a point
        /// formula derived from https://stackoverflow.com/a/6853926
        /// </summary>
        public double ShortestDistanceToPoint(Vector2 point)
        {
            //A = y1 - y2
            //B = x2 - x1
            //C = (x1 - x2) * y1 + (y2 - y1) * x1

            var A = Start.Y - End.Y;
            var P_x = A * point.X;

            var B = End.X - Start.X;
            var P_y = B * point.Y;

            var C = (Start.X - End.X) * Start.Y + (End.Y - Start.Y) * Start.X;

            // This measures distance to the infinite line, not clamped to the segment's ends. A
            // zero-length segment gives a zero divisor, which yields NaN or infinity.
            var dividend = Math.Abs(P_x + P_y + C);
            var divisor = Math.Sqrt(A * A + B * B);

            return dividend / divisor;
        }
    }
}
