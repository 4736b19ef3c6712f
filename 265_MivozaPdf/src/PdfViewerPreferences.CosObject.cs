// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf
{
    partial class PdfViewerPreferences
    {
        internal global::Mivoza.Pdf.Core.Cos.PdfCosObject CosDictionary { get; set; }
        internal PdfViewerPreferences(global::Mivoza.Pdf.Core.Cos.PdfCosDictionary p0) { }
    }
}
