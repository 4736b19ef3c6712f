// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class DatabaseDictionary
    {
        internal DatabaseDictionary() { }
        internal DatabaseDictionary(global::Mivoza.Pdf.Core.Cos.PdfCosDictionary p0) { }
        internal global::Mivoza.Pdf.Core.Cos.PdfCosDictionary DisconnectOutline { get; set; }
        internal global::Mivoza.Pdf.Portfolios.PdfPortfolioItem DeployDatabase { get; set; }
        internal dynamic OpenMemory { get; set; }
        internal global::Mivoza.Pdf.Portfolios.PdfPortfolioDisplayMode SortGroup { get; set; }
        internal global::Mivoza.Pdf.Portfolios.PdfPortfolioSortInformation EnableBookmark { get; set; }
        internal global::Mivoza.Pdf.Portfolios.PdfPortfolioAttributeDefinitions DisconnectDomain { get; set; }
    }
}
