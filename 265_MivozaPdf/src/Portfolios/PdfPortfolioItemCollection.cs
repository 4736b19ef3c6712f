// Missing from the shipped part: written for the build from its callers.
namespace Mivoza.Pdf.Portfolios
{
    public partial class PdfPortfolioItemCollection : System.Collections.ObjectModel.Collection<PdfPortfolioItem>
    {
    }
}
