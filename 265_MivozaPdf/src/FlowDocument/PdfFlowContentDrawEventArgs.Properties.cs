// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.FlowDocument
{
    partial class PdfFlowContentDrawEventArgs
    {
        internal global::Mivoza.Pdf.Graphics.PdfVisualRectangle ContentBounds { get; set; }
        internal global::Mivoza.Pdf.Graphics.PdfVisualRectangle ContentInnerBounds { get; set; }
        internal global::Mivoza.Pdf.Graphics.PdfVisualRectangle ContentOuterBounds { get; set; }
    }
}
