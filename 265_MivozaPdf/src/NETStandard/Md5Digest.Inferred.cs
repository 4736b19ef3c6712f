// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class Md5Digest
    {
        internal byte[] Hash(byte[] p0) { throw new global::System.NotSupportedException("Md5Digest.Hash is not available in this build."); }
        internal byte[] Hash(byte[] p0, int p1, int p2) { throw new global::System.NotSupportedException("Md5Digest.Hash is not available in this build."); }
        internal void Reset() { throw new global::System.NotSupportedException("Md5Digest.Reset is not available in this build."); }
    }
}
