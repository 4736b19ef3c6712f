// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class DigestBase
    {
        internal byte[] Hash(byte[] p0, int p1, int p2) { throw new global::System.NotSupportedException("DigestBase.Hash is not available in this build."); }
    }
}
