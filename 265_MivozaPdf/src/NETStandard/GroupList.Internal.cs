// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class GroupList
    {
        internal static global::Mivoza.Pdf.NETStandard.GroupList TestBitmap(global::Mivoza.Pdf.NETStandard.AssemblyDesigner p0, global::Mivoza.Pdf.NETStandard.PartitionSerializer p1) { throw new global::System.NotSupportedException("GroupList.TestBitmap is not available in this build."); }
        internal int InsertDockingPane { get; set; }
    }
}
