// Missing from the shipped part: written for the build from its callers. A tint in a Separation
// color space.
namespace Mivoza.Pdf.Graphics
{
    public class PdfSeparationColor : PdfColor
    {
        public PdfSeparationColor(PdfSeparationColorSpace colorSpace)
            : base(colorSpace)
        {
            Tint = 1;
        }

        /// <summary>0 is no ink, 1 is full ink.</summary>
        public double Tint { get; set; }

        public override bool Equals(object obj) => obj is PdfSeparationColor other && ReferenceEquals(other.ColorSpace, ColorSpace) && other.Tint == Tint;

        public override int GetHashCode() => Tint.GetHashCode();

        public override PdfColor Copy() => new PdfSeparationColor((PdfSeparationColorSpace)ColorSpace) { Tint = Tint };

        internal override int WriteComponents(double[] addressPosition, int activeWrapper)
        {
            addressPosition[activeWrapper] = Tint;
            return 1;
        }
    }
}
