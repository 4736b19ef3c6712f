// Missing from the shipped part: written for the build from its callers.
namespace Mivoza.Pdf.NetStandard
{
    public partial class ControlProvider : global::Mivoza.Pdf.Graphics.PdfFont
    {
    }
}
