// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Portfolios
{
    partial class PdfPortfolioAttributeDefinitions
    {
        internal PdfPortfolioAttributeDefinitions(global::Mivoza.Pdf.Core.Cos.PdfCosDictionary p0) { }
        internal global::Mivoza.Pdf.Core.Cos.PdfCosObject ListStore { get; set; }
    }
}
