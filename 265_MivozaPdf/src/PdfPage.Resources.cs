// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf
{
    partial class PdfPage
    {
        internal global::Mivoza.Pdf.Core.Cos.PdfCosDictionary GetOwnResources() => this.ContentStreamContainer[global::Mivoza.Pdf.Core.PdfNames.Resources] as global::Mivoza.Pdf.Core.Cos.PdfCosDictionary;
    }
}
