// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NETStandard
{
    partial class BitmapManager
    {
        internal dynamic SortControl { get; set; }
        internal global::Mivoza.Pdf.Render.NetStandard.BookmarkSet UncheckStore { get; set; }
        internal void OpenDirectory() { throw new global::System.NotSupportedException("BitmapManager.OpenDirectory is not available in this build."); }
        internal void SearchFile(int[] p0, int p1, int p2, int p3, int p4) { throw new global::System.NotSupportedException("BitmapManager.SearchFile is not available in this build."); }
    }
}
