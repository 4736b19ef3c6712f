// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NetStandard
{
    partial class QueueList
    {
        internal void RemoveFunction(int p0) { throw new global::System.NotSupportedException("QueueList.RemoveFunction is not available in this build."); }
        internal int ClearQueue(ref double p0, ref double p1) { throw new global::System.NotSupportedException("QueueList.ClearQueue is not available in this build."); }
        internal QueueList(dynamic p0, dynamic p1, dynamic p2) { }
    }
}
