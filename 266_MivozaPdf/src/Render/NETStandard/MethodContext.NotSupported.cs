// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NetStandard
{
    partial class MethodContext
    {
        internal void IncreaseControl(global::Mivoza.Pdf.Render.NetStandard.ActionQueue p0, bool p1) { throw new global::System.NotSupportedException("MethodContext.IncreaseControl is not available in this build."); }
    }
}
