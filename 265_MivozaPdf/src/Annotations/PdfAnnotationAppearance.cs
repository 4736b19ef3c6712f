// Missing from the shipped part: written for the build from its callers. The appearance of an
// annotation: a form XObject drawn in the annotation rectangle.
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Annotations
{
    public class PdfAnnotationAppearance : PdfFormXObject
    {
        public PdfAnnotationAppearance(double width, double height)
            : base(width, height)
        {
        }

        public PdfAnnotationAppearance(PdfCosStream appearanceStream)
            : base(appearanceStream)
        {
        }
    }
}
