// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NETStandard
{
    partial class ControlService
    {
        internal void UncheckTreeNode(dynamic p0, bool p1) { throw new global::System.NotSupportedException("ControlService.UncheckTreeNode is not available in this build."); }
    }
}
