// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Rendering.RenderingSurfaces
{
    partial class PcitureList
    {
        internal PcitureList(int p0, int p1, int p2, int p3) { }
    }
}
namespace Mivoza.Pdf.Rendering.RenderingSurfaces
{
    partial class PcitureList
    {
        internal object Bitmap { get; set; }
    }
}
