// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Rendering.RenderingSurfaces
{
    partial class PdfRgbaStripRenderingSurface<T>
    {
        internal int childWindow { get; set; }
    }
}
