// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Rendering.RenderingSurfaces
{
    partial class PdfBlackWhiteRenderingSurface
    {
        internal int w { get; set; }
        internal dynamic h { get; set; }
    }
}
