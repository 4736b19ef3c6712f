// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class PartitionContext
    {
        internal static global::Mivoza.Pdf.NETStandard.PartitionContext AttachEditor(global::Mivoza.Pdf.NetStandard.Directory p0, global::Mivoza.Pdf.NETStandard.CommandSettings p1, global::Mivoza.Pdf.NetStandard.BookmarkType p2, global::Mivoza.Pdf.NETStandard.PartitionSerializer p3, bool p4, global::Mivoza.Pdf.NETStandard.ReferenceToken p5) { throw new global::System.NotSupportedException("PartitionContext.AttachEditor is not available in this build."); }
        internal int ShowOptions { get; set; }
    }
}
