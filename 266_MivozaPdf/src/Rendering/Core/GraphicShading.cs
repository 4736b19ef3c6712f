// Missing from the shipped part: written for the build from its callers.
namespace Mivoza.Pdf.Rendering.Core
{
    public partial class GraphicShading
    {
    }
}
