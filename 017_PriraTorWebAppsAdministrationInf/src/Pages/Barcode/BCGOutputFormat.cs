/*
 * Two output formats for BCG pages: a web page or PDF.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Barcode
{
    public enum BCGOutputFormat
    {
        WebPage,
        PDF
    }
}
