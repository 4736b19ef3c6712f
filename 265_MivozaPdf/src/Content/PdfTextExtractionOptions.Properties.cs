// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Content
{
    partial class PdfTextExtractionOptions
    {
        internal global::Mivoza.Pdf.Graphics.PdfStandardRectangle ExtractProcess { get; set; }
        internal global::Mivoza.Pdf.Graphics.PdfStandardRectangle FindEditor { get; set; }
    }
}
namespace Mivoza.Pdf.Content
{
    partial class PdfTextExtractionOptions
    {
        internal bool EnableExtendedInformation { get; set; }
        internal bool UseActualTextIfAvailable { get; set; }
    }
}
