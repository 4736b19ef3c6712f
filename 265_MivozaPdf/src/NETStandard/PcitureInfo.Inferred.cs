// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class PcitureInfo
    {
        internal void OpenMemory(byte[] p0, int p1, int p2) { throw new global::System.NotSupportedException("PcitureInfo.OpenMemory is not available in this build."); }
        internal int DeployDatabase { get; set; }
    }
}
