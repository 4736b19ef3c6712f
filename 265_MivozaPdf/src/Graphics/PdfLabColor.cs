// Missing from the shipped part: written for the build from its callers. A color in a Lab space.
namespace Mivoza.Pdf.Graphics
{
    public class PdfLabColor : PdfColor
    {
        public PdfLabColor(PdfLabColorSpace colorSpace)
            : base(colorSpace)
        {
        }

        public double L { get; set; }
        public double A { get; set; }
        public double B { get; set; }

        public override bool Equals(object obj) => obj is PdfLabColor o && o.L == L && o.A == A && o.B == B;

        public override int GetHashCode() => (L, A, B).GetHashCode();

        public override PdfColor Copy() => new PdfLabColor((PdfLabColorSpace)ColorSpace) { L = L, A = A, B = B };

        internal override int WriteComponents(double[] addressPosition, int activeWrapper)
        {
            addressPosition[activeWrapper] = L;
            addressPosition[activeWrapper + 1] = A;
            addressPosition[activeWrapper + 2] = B;
            return 3;
        }
    }
}
