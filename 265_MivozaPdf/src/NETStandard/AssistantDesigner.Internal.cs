// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class AssistantDesigner
    {
        internal static dynamic DeployDatabase(global::System.IO.Stream p0) { throw new global::System.NotSupportedException("AssistantDesigner.DeployDatabase is not available in this build."); }
        internal dynamic DeleteBuilder { get; set; }
    }
}
