// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NetStandard
{
    partial class FunctionDesigner
    {
        internal void SplitPath(dynamic p0, bool p1) { throw new global::System.NotSupportedException("FunctionDesigner.SplitPath is not available in this build."); }
    }
}
