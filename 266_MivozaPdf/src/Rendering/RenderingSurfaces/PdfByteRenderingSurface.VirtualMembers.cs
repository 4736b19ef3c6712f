// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Rendering.RenderingSurfaces
{
    partial class PdfByteRenderingSurface
    {
        /// <summary>
        /// childWindow is an int here, while Scanline and SelectionScope declare a bool with the
        /// same name. The classes do not share the value.
        /// </summary>
        internal int childWindow { get; set; }
        /// <summary>
        /// SetBounds, ClearQueue, AttachXmlFile, AttachContext, IncreaseControl and ConnectConfig
        /// are virtual with empty bodies, so on this class they do nothing unless a subclass
        /// overrides them. The destination stream given to AttachContext is neither written nor
        /// closed.
        /// </summary>
        internal virtual void SetBounds(int @x, int @y, int @width, int @height) { }
        /// <summary>
        /// RemoveFunction, DisableEmulator, ReduceEmulator, TestContext and ChangeBookmark throw
        /// NotSupportedException unless they are overridden. Code that calls the base versions gets
        /// that exception, never a value.
        /// </summary>
        internal virtual global::Mivoza.Pdf.Render.NetStandard.PaneSite RemoveFunction(byte[] @bitmapData) { throw new global::System.NotSupportedException("PdfByteRenderingSurface.RemoveFunction is not available in this build."); }
        internal virtual void ClearQueue(int @color) { }
        internal virtual void AttachXmlFile() { }
        internal virtual global::Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRenderingSurface DisableEmulator() { throw new global::System.NotSupportedException("PdfByteRenderingSurface.DisableEmulator is not available in this build."); }
        internal virtual void AttachContext(global::System.IO.Stream @destination) { }
        internal virtual bool ReduceEmulator(int @width, int @height) { throw new global::System.NotSupportedException("PdfByteRenderingSurface.ReduceEmulator is not available in this build."); }
        internal virtual void IncreaseControl() { }
        internal virtual global::Mivoza.Pdf.Render.NetStandard.DockingPaneInvoker TestContext() { throw new global::System.NotSupportedException("PdfByteRenderingSurface.TestContext is not available in this build."); }
        internal virtual global::Mivoza.Pdf.Render.NetStandard.StoreTree ChangeBookmark() { throw new global::System.NotSupportedException("PdfByteRenderingSurface.ChangeBookmark is not available in this build."); }
        internal virtual void ConnectConfig(object @image) { }
    }
}
