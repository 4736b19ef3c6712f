// PriraTor.Drawing: the project's own drawing library, not among the shipped parts; this project holds
// only the types and members that the parts call, written from their callers.
namespace PriraTor.Drawing
{
    /// <summary>
    /// A pair of doubles, e.g. the horizontal and vertical scale of a zone image.
    /// </summary>
    public struct DoublePoint
    {
        public DoublePoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        // Settable: callers fill in one axis at a time.
        public double X { get; set; }
        public double Y { get; set; }
    }
}
