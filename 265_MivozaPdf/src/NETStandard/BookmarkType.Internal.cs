// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NetStandard
{
    partial class BookmarkType
    {
        internal BookmarkType() { }
        internal BookmarkType(global::Mivoza.Pdf.NetStandard.BookmarkType p0) { }
        internal dynamic FindEditor(string p0) { throw new global::System.NotSupportedException("BookmarkType.FindEditor is not available in this build."); }
        internal void Add(string p0, dynamic p1) { throw new global::System.NotSupportedException("BookmarkType.Add is not available in this build."); }
    }
}
