// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class BookmarkTree
    {
        internal BookmarkTree(global::Mivoza.Pdf.NetStandard.Directory p0) { }
        internal void CloneAssistant() { throw new global::System.NotSupportedException("BookmarkTree.CloneAssistant is not available in this build."); }
        internal bool captionHandle { get; set; }
        internal int GenerateAction { get; set; }
    }
}
