// Missing from the shipped part: written for the build from its callers.
namespace Mivoza.Pdf.Core.Cos
{
    public partial class PdfNumberTree
    {
    }
}
