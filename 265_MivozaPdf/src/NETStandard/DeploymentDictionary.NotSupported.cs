// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NetStandard
{
    partial class DeploymentDictionary
    {
        internal static global::Mivoza.Pdf.NetStandard.DeploymentDictionary RegisterPage(global::System.IO.Stream p0) { throw new global::System.NotSupportedException("DeploymentDictionary.RegisterPage is not available in this build."); }
    }
}
