// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class TreeNodeSerializer
    {
        internal TreeNodeSerializer(global::Mivoza.Pdf.NETStandard.MenuItemInfo p0, double p1) { }
    }
}
