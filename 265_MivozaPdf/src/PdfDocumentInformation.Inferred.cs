// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf
{
    partial class PdfDocumentInformation
    {
        internal dynamic SortCommand { get; set; }
        internal PdfDocumentInformation(dynamic p0) { }
        internal global::Mivoza.Pdf.Core.Cos.PdfCosDictionaryContainer ActionHandler { get; set; }
    }
}
