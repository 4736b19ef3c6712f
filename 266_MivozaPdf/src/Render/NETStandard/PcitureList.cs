// Missing from the shipped part: written for the build from its callers.
namespace Mivoza.Pdf.Rendering.RenderingSurfaces
{
    internal partial class PcitureList : global::Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRenderingSurface
    {
    }
}
