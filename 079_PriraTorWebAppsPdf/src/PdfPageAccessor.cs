/*
 * Mutable page holder, so every object sharing it sees a page swap.
 */
using Mivoza.Pdf;

namespace PriraTor.WebApps.Pdf
{
    public sealed class PdfPageAccessor : IPdfPageAccessor
    {
        public PdfPageAccessor(PdfPage page)
        {
            Page = page;
        }

        public PdfPage Page { get; set; }
    }
}
