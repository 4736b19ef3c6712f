// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.FlowDocument
{
    partial class PdfFlowTextContent
    {
        internal PdfFlowTextContent(global::Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedContent p0) { }
    }
}
