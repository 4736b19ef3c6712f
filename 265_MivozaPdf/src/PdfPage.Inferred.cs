// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf
{
    partial class PdfPage
    {
        internal global::Mivoza.Pdf.Core.Cos.PdfCosDictionary CleanEmulator() { throw new global::System.NotSupportedException("PdfPage.CleanEmulator is not available in this build."); }
    }
}
