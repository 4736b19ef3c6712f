/*
 * Base for filters that turn byte or gray surfaces into black-white ones. Both Binarize overloads
 * do nothing unless a subclass overrides the one for its pair of surfaces.
 */
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Rendering.Imaging
{
    public abstract class PdfBinarizationFilter
    {
        protected PdfBinarizationFilter() {}

        internal virtual void Binarize(PdfByteRenderingSurface surface, PdfBlackWhiteRenderingSurface blackWhiteSurface)
        {
            
        }

        internal virtual void Binarize(PdfGray8StripRenderingSurface surface,
            PdfBlackWhiteStripRenderingSurface blackWhiteStripSurface)
        {
        }
    }
}
