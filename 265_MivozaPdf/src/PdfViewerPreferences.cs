// Missing from the shipped part: written for the build from its callers.
namespace Mivoza.Pdf
{
    public partial class PdfViewerPreferences
    {
    }
}
