// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.FlowDocument
{
    partial class PdfFlowTableContent
    {
        internal int GetCellIndex(global::Mivoza.Pdf.FlowDocument.PdfFlowTableCell p0) { throw new global::System.NotSupportedException("PdfFlowTableContent.GetCellIndex is not available in this build."); }
    }
}
