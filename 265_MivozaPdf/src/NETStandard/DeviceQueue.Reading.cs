// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class DeviceQueue
    {
        internal DeviceQueue(global::System.IO.Stream p0, uint p1) { }
        internal int Read(byte[] p0, int p1, int p2) { throw new global::System.NotSupportedException("DeviceQueue.Read is not available in this build."); }
    }
}
