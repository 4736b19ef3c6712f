// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Rendering.RenderingSurfaces
{
    partial class PdfStripRenderingSurface<T>
    {
        internal virtual void SetBounds(int @x, int @y, int @width, int @height) { }
        internal virtual void ClearQueue(int @color) { }
        internal virtual void AttachXmlFile() { }
        internal virtual global::Mivoza.Pdf.Render.NetStandard.PaneSite RemoveFunction(byte[] @bitmapData) { throw new global::System.NotSupportedException("PdfStripRenderingSurface.RemoveFunction is not available in this build."); }
        internal virtual bool ReduceEmulator(int @width, int @height) { throw new global::System.NotSupportedException("PdfStripRenderingSurface.ReduceEmulator is not available in this build."); }
    }
}
