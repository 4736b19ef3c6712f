// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NETStandard
{
    partial class ContextDesigner
    {
        internal void DeployDatabase(dynamic p0, dynamic p1, dynamic p2, dynamic p3, dynamic p4) { throw new global::System.NotSupportedException("ContextDesigner.DeployDatabase is not available in this build."); }
    }
}
