// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NetStandard
{
    partial class ConnectionQueue
    {
        /// <summary>
        /// Always throws NotSupportedException without reading the bounding box.
        /// </summary>
        internal void IncreaseQueue(global::Mivoza.Pdf.Rendering.Core.BoundingBox p0) { throw new global::System.NotSupportedException("ConnectionQueue.IncreaseQueue is not available in this build."); }
        /// <summary>
        /// CloneDevice and QuoteOutline take the same path item, graphics state, matrix and two
        /// doubles. Both throw NotSupportedException before using any of them, so nothing is drawn.
        /// </summary>
        internal void CloneDevice(global::Mivoza.Pdf.Rendering.Core.GraphicPathItem p0, global::Mivoza.Pdf.Graphics.PdfGraphicsState p1, global::Mivoza.Pdf.Graphics.PdfMatrix p2, double p3, double p4) { throw new global::System.NotSupportedException("ConnectionQueue.CloneDevice is not available in this build."); }
        internal void QuoteOutline(global::Mivoza.Pdf.Rendering.Core.GraphicPathItem p0, global::Mivoza.Pdf.Graphics.PdfGraphicsState p1, global::Mivoza.Pdf.Graphics.PdfMatrix p2, double p3, double p4) { throw new global::System.NotSupportedException("ConnectionQueue.QuoteOutline is not available in this build."); }
        /// <summary>
        /// Throws NotSupportedException before the path, matrix or width-like double is used.
        /// </summary>
        internal void IncreaseControl(global::Mivoza.Pdf.Rendering.Core.GraphicPathItem p0, global::Mivoza.Pdf.Graphics.PdfMatrix p1, double p2) { throw new global::System.NotSupportedException("ConnectionQueue.IncreaseControl is not available in this build."); }
        /// <summary>
        /// Always throws NotSupportedException.
        /// </summary>
        internal void RemoveFunction() { throw new global::System.NotSupportedException("ConnectionQueue.RemoveFunction is not available in this build."); }
        /// <summary>
        /// Dynamic auto-property: it holds any object and is null until assigned, and member use on
        /// it binds at run time.
        /// </summary>
        internal dynamic DisconnectDeployment { get; set; }
    }
}
