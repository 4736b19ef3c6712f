// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NetStandard
{
    partial class PdfRenderer
    {
        /// <summary>
        /// Reset, the two stroke methods, RenderFill and Finish each throw NotSupportedException on
        /// every call. They do this before looking at their arguments, so no bounding box, path,
        /// matrix or width is ever checked or used.
        /// </summary>
        internal void Reset(global::Mivoza.Pdf.Rendering.Core.BoundingBox p0) { throw new global::System.NotSupportedException("PdfRenderer.Reset is not available in this build."); }
        /// <summary>
        /// The second parameter is dynamic, so the compiler accepts any value there and its type is
        /// checked only when the call is bound at run time.
        /// </summary>
        internal void DashedStroke(global::Mivoza.Pdf.Rendering.Core.GraphicPathItem p0, dynamic p1, global::Mivoza.Pdf.Graphics.PdfMatrix p2, double p3, double p4) { throw new global::System.NotSupportedException("PdfRenderer.DashedStroke is not available in this build."); }
        internal void SolidStroke(global::Mivoza.Pdf.Rendering.Core.GraphicPathItem p0, dynamic p1, global::Mivoza.Pdf.Graphics.PdfMatrix p2, double p3, double p4) { throw new global::System.NotSupportedException("PdfRenderer.SolidStroke is not available in this build."); }
        internal void RenderFill(global::Mivoza.Pdf.Rendering.Core.GraphicPathItem p0, global::Mivoza.Pdf.Graphics.PdfMatrix p1, double p2) { throw new global::System.NotSupportedException("PdfRenderer.RenderFill is not available in this build."); }
        internal void Finish() { throw new global::System.NotSupportedException("PdfRenderer.Finish is not available in this build."); }
        /// <summary>
        /// RenderedBBox and IsRenderingClipping are plain auto-properties that keep whatever is
        /// assigned, starting at their defaults. Nothing in this class updates them.
        /// </summary>
        internal global::Mivoza.Pdf.Rendering.Core.BoundingBox RenderedBBox { get; set; }
        internal bool IsRenderingClipping { get; set; }
    }
}
