// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NetStandard
{
    partial class PcitureHelper
    {
        internal virtual int Vertex(ref double x, ref double y) { throw new global::System.NotSupportedException("PcitureHelper.Vertex is not available in this build."); }
        internal virtual void Rewind(int @captionHandle) { }
    }
}
