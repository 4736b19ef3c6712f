// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class ConfigFactory
    {
        internal void ConnectPackage(bool p0, byte[] p1) { throw new global::System.NotSupportedException("ConfigFactory.ConnectPackage is not available in this build."); }
        internal int AddWindow(byte[] p0, int p1, byte[] p2, int p3) { throw new global::System.NotSupportedException("ConfigFactory.AddWindow is not available in this build."); }
    }
}
