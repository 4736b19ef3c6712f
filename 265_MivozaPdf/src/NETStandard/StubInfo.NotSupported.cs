// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NetStandard
{
    partial class StubInfo
    {
        internal dynamic OpenRegistry(string p0) { throw new global::System.NotSupportedException("StubInfo.OpenRegistry is not available in this build."); }
    }
}
