using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Rendering.Imaging
{
    /// <summary>
    /// Base class for converting a gray surface into a black-and-white one; the default overloads
    /// do nothing.
    /// </summary>
    public abstract class PdfBinarizationFilter
    {
        protected PdfBinarizationFilter() {}

        internal virtual void DisconnectOutline(PdfByteRenderingSurface surface, PdfBlackWhiteRenderingSurface blackWhiteSurface)
        {
            
        }

        internal virtual void DisconnectOutline(PdfGray8StripRenderingSurface surface,
            PdfBlackWhiteStripRenderingSurface blackWhiteStripSurface)
        {
        }
    }
}
