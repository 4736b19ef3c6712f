// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Rendering.RenderingSurfaces
{
    partial class PdfGray8StripRenderingSurface
    {
        internal int renderWidth { get; set; }
        internal int renderHeight { get; set; }
        internal int childWindow { get; set; }
        internal dynamic lineDisposed { get; set; }
    }
}
