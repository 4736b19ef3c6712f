// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NETStandard
{
    partial class EmulatorEventArgs
    {
        /// <summary>
        /// SetColor, BlendSurface and GetMaskSurface are virtual, and their base versions always
        /// throw NotSupportedException. A call succeeds only through an override.
        /// </summary>
        internal virtual void SetColor(int color) { throw new global::System.NotSupportedException("EmulatorEventArgs.SetColor is not available in this build."); }
        /// <summary>
        /// Plain auto-property with no checks. It keeps the last value assigned.
        /// </summary>
        internal global::Mivoza.Pdf.Render.NETStandard.ConfigSerializer pixelBlender { get; set; }
        internal virtual void BlendSurface(global::Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRenderingSurface source, int srcX, int srcY, int width, int height, int dstX, int dstY, global::Mivoza.Pdf.Rendering.RenderingSurfaces.IMaskRenderingSurface mask, int maskOrigin) { throw new global::System.NotSupportedException("EmulatorEventArgs.BlendSurface is not available in this build."); }
        /// <summary>
        /// RenderScanline and BlendSpan have empty bodies: in this class a call returns at once,
        /// draws nothing and never throws. Any blending of spans or scanlines comes only from an
        /// override.
        /// </summary>
        internal virtual void RenderScanline(global::Mivoza.Pdf.Render.NetStandard.Scanline @scanline) { }
        internal virtual void BlendSpan(int @x, int @y, int @length, int[] @colors, int @colorOffset, byte[] @covers, int @cover) { }
        internal virtual global::Mivoza.Pdf.Rendering.RenderingSurfaces.IMaskRenderingSurface GetMaskSurface() { throw new global::System.NotSupportedException("EmulatorEventArgs.GetMaskSurface is not available in this build."); }
    }
}
