// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class Sha256Digest
    {
        internal byte[] Hash(byte[] p0) { throw new global::System.NotSupportedException("Sha256Digest.Hash is not available in this build."); }
    }
}
