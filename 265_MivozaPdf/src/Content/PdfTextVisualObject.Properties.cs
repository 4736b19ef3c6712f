// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Content
{
    partial class PdfTextVisualObject
    {
        internal global::Mivoza.Pdf.Core.Cos.PdfCosDictionary AddWindow { get; set; }
        internal string AttachCommand { get; set; }
        internal global::Mivoza.Pdf.Core.Cos.PdfCosDictionary UncheckStore { get; set; }
        internal string SearchFile { get; set; }
        internal int SortControl { get; set; }
    }
}
