// Missing from the shipped part: written for the build from its callers.
namespace Mivoza.Pdf.Graphics.Fonts.Otf
{
    public partial class OtfParser
    {
    }
}
