// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Portfolios
{
    partial class PdfPortfolioItem
    {
        internal dynamic DeleteBuilder { get; set; }
    }
}
namespace Mivoza.Pdf.Portfolios
{
    partial class PdfPortfolioItem
    {
        internal dynamic Folder { get; set; }
        internal dynamic FileName { get; set; }
        internal global::Mivoza.Pdf.Core.Cos.PdfCosString DisconnectOutline { get; set; }
    }
}
