// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.FlowDocument
{
    partial class PdfFlowTableCell
    {
        internal bool QuoteDeployment { get; set; }
        internal void SortContext(global::Mivoza.Pdf.LogicalStructure.PdfStructureElement p0, global::Mivoza.Pdf.LogicalStructure.PdfStructureElement p1) { throw new global::System.NotSupportedException("PdfFlowTableCell.SortContext is not available in this build."); }
    }
}
