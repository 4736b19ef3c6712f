// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NETStandard
{
    partial class EmulatorEventArgs
    {
        internal virtual void RemovePlugin(int p0) { throw new global::System.NotSupportedException("EmulatorEventArgs.RemovePlugin is not available in this build."); }
        internal global::Mivoza.Pdf.Render.NETStandard.ConfigSerializer nextColor { get; set; }
        internal virtual void OpenMemory(global::Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRenderingSurface p0, int p1, int p2, int p3, int p4, int p5, int p6, global::Mivoza.Pdf.Rendering.RenderingSurfaces.IMaskRenderingSurface p7, int p8) { throw new global::System.NotSupportedException("EmulatorEventArgs.OpenMemory is not available in this build."); }
        internal virtual void EnableBookmark(global::Mivoza.Pdf.Render.NetStandard.Scanline @scanline) { }
        internal virtual void DisconnectDomain(int @x, int @y, int @length, int[] @colors, int @colorOffset, byte[] @covers, int @cover) { }
        internal virtual global::Mivoza.Pdf.Rendering.RenderingSurfaces.IMaskRenderingSurface ConnectDatabase() { throw new global::System.NotSupportedException("EmulatorEventArgs.ConnectDatabase is not available in this build."); }
    }
}
