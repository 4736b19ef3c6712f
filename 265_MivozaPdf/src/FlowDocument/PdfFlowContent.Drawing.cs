// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.FlowDocument
{
    partial class PdfFlowContent
    {
        internal void _SetParentStructureElement(global::Mivoza.Pdf.LogicalStructure.PdfStructureElement p0) { throw new global::System.NotSupportedException("PdfFlowContent._SetParentStructureElement is not available in this build."); }
        internal void BeginDraw() { throw new global::System.NotSupportedException("PdfFlowContent.BeginDraw is not available in this build."); }
        internal int Draw(double p0, double p1, double p2, double p3, global::Mivoza.Pdf.Graphics.PdfVisualRectangle[] p4, ref double p5) { throw new global::System.NotSupportedException("PdfFlowContent.Draw is not available in this build."); }
        /// <summary>
        /// A plain string auto-property, null until set, that keeps the name a caller assigns.
        /// </summary>
        internal string DestinationName { get; set; }
        internal void EndDraw(global::Mivoza.Pdf.Graphics.PdfPageGraphics p0, double p1, double p2, double p3, double p4, global::Mivoza.Pdf.Graphics.PdfVisualRectangle[] p5) { throw new global::System.NotSupportedException("PdfFlowContent.EndDraw is not available in this build."); }
    }
}
