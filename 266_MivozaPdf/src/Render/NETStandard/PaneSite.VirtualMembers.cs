// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NetStandard
{
    partial class PaneSite
    {
        internal global::Mivoza.Pdf.Render.NetStandard.ConfigManager pixelBlender { get; set; }
        internal virtual void ClearQueue(global::Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRenderingSurface source, int sourceX, int sourceY, int width, int height, int destinationX, int destinationY, global::Mivoza.Pdf.Rendering.RenderingSurfaces.IMaskRenderingSurface mask, int maskOffset) { throw new global::System.NotSupportedException("PaneSite.ClearQueue is not available in this build."); }
        internal virtual void BlendScanline(global::Mivoza.Pdf.Render.NetStandard.Scanline @scanline) { }
        internal virtual void BlendSpan(int @x, int @y, int @count, int[] @colors, int @colorsOffset, byte[] @mask, int @maskOffset) { }
    }
}
