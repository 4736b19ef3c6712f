// Missing from the shipped part: written for the build from its callers.
namespace Mivoza.Pdf.PdfFunctions
{
    public partial class PdfStitchingFunction : global::Mivoza.Pdf.PdfFunctions.PdfFunction
    {
    }
}
