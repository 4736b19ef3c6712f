/*
 * Lists the PDF/A conformance levels, with None for plain PDF.
 */
namespace PriraTor.WebApps.Pdf;

public enum PdfATypes
{
    None,
    PdfA1A,
    PdfA1B,
    PdfA2A,
    PdfA2B,
    PdfA2U,
    PdfA3A,
    PdfA3B,
    PdfA3U,
}
