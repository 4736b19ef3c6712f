// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Portfolios
{
    partial class PdfPortfolioItemCollection
    {
        internal PdfPortfolioItemCollection(global::Mivoza.Pdf.Core.Cos.PdfCosDictionaryContainer p0) { }
        internal global::Mivoza.Pdf.Core.Cos.PdfCosArray SortCommand { get; set; } = new global::Mivoza.Pdf.Core.Cos.PdfCosArray();
        internal void DeleteBuilder() { throw new global::System.NotSupportedException("PdfPortfolioItemCollection.DeleteBuilder is not available in this build."); }
    }
}
