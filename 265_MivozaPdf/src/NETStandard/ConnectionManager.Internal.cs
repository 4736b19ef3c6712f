// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class ConnectionManager
    {
        internal ConnectionManager(int p0, byte[] p1, int p2, int p3) { }
        internal static global::Mivoza.Pdf.NETStandard.ConnectionManager OpenFunction(int p0, byte[] p1, int p2, int p3) { throw new global::System.NotSupportedException("ConnectionManager.OpenFunction is not available in this build."); }
        internal bool previousLog { get; set; }
        internal int cancelInstance { get; set; }
        internal byte[] dataEnabled { get; set; }
        internal int previousName { get; set; }
    }
}
