// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NetStandard
{
    partial class ComponentFactory
    {
        internal ComponentFactory(global::Mivoza.Pdf.NetStandard.Directory p0, global::Mivoza.Pdf.NETStandard.CommandSettings p1, global::Mivoza.Pdf.NetStandard.BookmarkType p2) { }
    }
}
