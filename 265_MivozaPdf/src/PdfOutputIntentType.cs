// Missing from the shipped part: written for the build from its callers.
namespace Mivoza.Pdf
{
    public enum PdfOutputIntentType
    {
        Unknown,
        PdfX,
        PdfA1,
        // /GTS_PDFA1, under the name the toolkit (214) uses.
        GtsPdfA = PdfA1,
    }
}
