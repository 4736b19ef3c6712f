// Missing from the shipped part: written for the build from its callers.
namespace Mivoza.Pdf.Actions
{
    public enum PdfSubmitDataFormat
    {
        FDF,
        HTML,
        XFDF,
        Pdf,
    }
}
