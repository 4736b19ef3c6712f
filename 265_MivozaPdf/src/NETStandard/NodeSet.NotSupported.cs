// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NetStandard
{
    partial class NodeSet
    {
        internal static global::Mivoza.Pdf.NetStandard.NodeSet RegisterPage(global::System.IO.Stream p0, int p1) { throw new global::System.NotSupportedException("NodeSet.RegisterPage is not available in this build."); }
    }
}
