// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NetStandard
{
    partial class StoreProvider
    {
        internal dynamic pathToken { get; set; }
        internal byte[] SortDrive(byte[] p0) { throw new global::System.NotSupportedException("StoreProvider.SortDrive is not available in this build."); }
    }
}
