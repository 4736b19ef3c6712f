// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Content
{
    partial class PdfTextFragment
    {
        internal PdfTextFragment() { }
        internal global::Mivoza.Pdf.Core.Cos.PdfCosDictionary DisposeAddin { get; set; }
        internal bool SortAspect { get; set; }
        internal global::Mivoza.Pdf.Core.Cos.PdfCosDictionary ConnectGroup { get; set; }
        internal bool AttachXmlFile { get; set; }
        internal global::Mivoza.Pdf.Content.PdfTextFragment CleanDrive(int startIndex, int length) => GetPartialFragment(startIndex, length);
    }
}
