// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Rendering.RenderingSurfaces
{
    partial class PdfArgbStripColorHandler
    {
        internal PdfArgbStripColorHandler(global::Mivoza.Pdf.Rendering.RenderingSurfaces.PdfStripRenderingSurface<byte> p0) { }
    }
}
