// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class PdfContentStream
    {
        /// <summary>
        /// The body is empty, so the graphics argument is neither stored nor read.
        /// </summary>
        internal PdfContentStream(global::Mivoza.Pdf.Graphics.PdfGraphics p0) { }
        /// <summary>
        /// Throws NotSupportedException on every call, so a fill sequence that starts here stops
        /// before any color is set.
        /// </summary>
        internal void SetFillColorSpace(global::Mivoza.Pdf.Graphics.PdfColorSpace p0) { throw new global::System.NotSupportedException("PdfContentStream.SetFillColorSpace is not available in this build."); }
        internal void SetFillColor(double[] p0) { throw new global::System.NotSupportedException("PdfContentStream.SetFillColor is not available in this build."); }
        /// <summary>
        /// Throws NotSupportedException for any coordinates, so no rectangle is added to the path.
        /// </summary>
        internal void Rectangle(double p0, double p1, double p2, double p3) { throw new global::System.NotSupportedException("PdfContentStream.Rectangle is not available in this build."); }
        /// <summary>
        /// Throws NotSupportedException whatever fill mode is passed.
        /// </summary>
        internal void FillPath(global::Mivoza.Pdf.Graphics.PdfFillMode p0) { throw new global::System.NotSupportedException("PdfContentStream.FillPath is not available in this build."); }
    }
}
