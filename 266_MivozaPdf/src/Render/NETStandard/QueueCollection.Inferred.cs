// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NETStandard
{
    partial class QueueCollection
    {
        internal static bool DetachComponent(global::System.IO.Stream p0) { throw new global::System.NotSupportedException("QueueCollection.DetachComponent is not available in this build."); }
        internal byte[] LoadCondition(global::System.IO.Stream p0, int p1) { throw new global::System.NotSupportedException("QueueCollection.LoadCondition is not available in this build."); }
        internal dynamic EnableIcon { get; set; }
    }
}
