// Missing from the shipped part: written for the build from its callers.
// Image span generator (image, mask, opacity, helpers).
namespace Mivoza.Pdf.Render.NETStandard
{
    internal partial class GroupToken : BitmapManager
    {
    }
}
