// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class DeploymentHelper
    {
        internal DeploymentHelper(byte p0, int p1, byte[] p2) { }
        internal bool ConnectDatabase(global::System.IO.Stream p0) { throw new global::System.NotSupportedException("DeploymentHelper.ConnectDatabase is not available in this build."); }
    }
}
