// Missing from the shipped part: written for the build from its callers.
// Base of the image span generators handed to ScanlineRenderer.RenderSpans.
namespace Mivoza.Pdf.Render.NETStandard
{
    internal partial class BitmapManager
    {
    }
}
