// Missing from the shipped part: written for the build from its callers.
namespace Mivoza.Pdf.Graphics.FormattedContent
{
    public partial class TocPageNumberBlock : global::Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedBlock
    {
    }
}
