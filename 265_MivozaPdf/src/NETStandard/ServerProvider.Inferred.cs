// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class ServerProvider
    {
        internal byte[] HidePackage(byte[] p0) { throw new global::System.NotSupportedException("ServerProvider.HidePackage is not available in this build."); }
    }
}
