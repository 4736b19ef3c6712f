// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.FlowDocument
{
    partial class PdfFlowDocumentHeadersFooters
    {
        internal global::Mivoza.Pdf.FlowDocument.PdfFlowDocumentFooter _GetFooterForPage(bool p0, bool p1) { throw new global::System.NotSupportedException("PdfFlowDocumentHeadersFooters._GetFooterForPage is not available in this build."); }
        internal global::Mivoza.Pdf.FlowDocument.PdfFlowDocumentHeader _GetHeaderForPage(bool p0, bool p1) { throw new global::System.NotSupportedException("PdfFlowDocumentHeadersFooters._GetHeaderForPage is not available in this build."); }
    }
}
