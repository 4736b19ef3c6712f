// PriraTor.Drawing: the project's own drawing library, not among the shipped parts; this project holds
// only the types and members that the parts call, written from their callers.
namespace PriraTor.Drawing
{
    /// <summary>
    /// A pair of doubles, e.g. the horizontal and vertical scale of a zone image.
    /// </summary>
    public readonly struct DoublePoint
    {
        public DoublePoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }
        public double Y { get; }
    }
}
