// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class AesHelper
    {
        internal void Initialize(bool p0, byte[] p1, byte[] p2) { throw new global::System.NotSupportedException("AesHelper.Initialize is not available in this build."); }
        internal void Transform(byte[] p0, int p1, byte[] p2, int p3) { throw new global::System.NotSupportedException("AesHelper.Transform is not available in this build."); }
    }
}
