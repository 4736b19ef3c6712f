/*
 * Immutable x, y coordinate record, set through the two-argument constructor or object
 * initialisers.
 */
namespace PriraTor.Pdf
{
    public record PdfPoint
    {
        public PdfPoint()
        {
        }

        public PdfPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; init; }
        public double Y { get; init; }
    }
}
