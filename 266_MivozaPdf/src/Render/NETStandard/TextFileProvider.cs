// Missing from the shipped part: written for the build from its callers.
// Base of the image pixel providers (TemplateConverter): sampled by pixel coordinates.
namespace Mivoza.Pdf.Render.NETStandard
{
    internal partial class TextFileProvider : ConnectionContext
    {
    }
}
