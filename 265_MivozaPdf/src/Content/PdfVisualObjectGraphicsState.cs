// Missing from the shipped part: written for the build from its callers. The graphics state an
// extracted visual object was painted with.
namespace Mivoza.Pdf.Content
{
    public class PdfVisualObjectGraphicsState
    {
        public PdfPathVisualObject ClippingPath { get; set; }

        public double FillAlpha { get; set; } = 1;

        public double StrokeAlpha { get; set; } = 1;

        /// <summary>The name of the font resource in use.</summary>
        internal string FontResourceName { get; set; }

        /// <summary>The name of the ExtGState resource in use.</summary>
        internal string ExtGStateResourceName { get; set; }
    }
}
