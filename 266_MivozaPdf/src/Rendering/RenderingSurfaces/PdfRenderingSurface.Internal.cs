// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Rendering.RenderingSurfaces
{
    partial class PdfRenderingSurface
    {
        /// <summary>
        /// childWindow, IncreaseConnection, lineDisposed and NumberOfChannels are plain ints that
        /// start at 0. Nothing here derives one from another, so each must be assigned on its own
        /// before anything relies on it.
        /// </summary>
        internal int childWindow { get; set; }
        internal int IncreaseConnection { get; set; }
        /// <summary>
        /// RemoveFunction takes a dynamic argument, so any value compiles and the call is bound at
        /// run time. Like every method in this class, it throws NotSupportedException.
        /// </summary>
        internal global::Mivoza.Pdf.Render.NetStandard.PaneSite RemoveFunction(dynamic p0) { throw new global::System.NotSupportedException("PdfRenderingSurface.RemoveFunction is not available in this build."); }
        internal global::Mivoza.Pdf.Rendering.RenderingSurfaces.IMaskRenderingSurface OpenDirectory(int p0, int p1, int p2, int p3) { throw new global::System.NotSupportedException("PdfRenderingSurface.OpenDirectory is not available in this build."); }
        /// <summary>
        /// w and h are independent int auto-properties that start at 0. Neither is set from the
        /// other or from any method here.
        /// </summary>
        internal int w { get; set; }
        internal int h { get; set; }
        internal int UncheckStore() { throw new global::System.NotSupportedException("PdfRenderingSurface.UncheckStore is not available in this build."); }
        internal int SearchControl() { throw new global::System.NotSupportedException("PdfRenderingSurface.SearchControl is not available in this build."); }
        /// <summary>
        /// InsertDevice and OpenRegistry take a stream and two int arrays, and OpenRegistry also
        /// takes a TiffCompression. Both throw NotSupportedException before reading any argument,
        /// so the stream is neither written nor closed.
        /// </summary>
        internal void InsertDevice(global::System.IO.Stream p0, int[] p1, int[] p2) { throw new global::System.NotSupportedException("PdfRenderingSurface.InsertDevice is not available in this build."); }
        internal void OpenRegistry(global::System.IO.Stream p0, global::Mivoza.Pdf.Imaging.Tiff.TiffCompression p1, int[] p2, int[] p3) { throw new global::System.NotSupportedException("PdfRenderingSurface.OpenRegistry is not available in this build."); }
        internal int lineDisposed { get; set; }
        internal int NumberOfChannels { get; set; }
        /// <summary>
        /// InsertMemory and ClearQueue also throw NotSupportedException. This ClearQueue is not
        /// virtual, so it cannot be overridden and is a separate method from the virtual ClearQueue
        /// declared on the byte surface.
        /// </summary>
        internal void InsertMemory(global::Mivoza.Pdf.Rendering.Core.BoundingBox p0) { throw new global::System.NotSupportedException("PdfRenderingSurface.InsertMemory is not available in this build."); }
        internal void ClearQueue(int p0) { throw new global::System.NotSupportedException("PdfRenderingSurface.ClearQueue is not available in this build."); }
    }
}
