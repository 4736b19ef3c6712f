// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NetStandard
{
    partial class MenuItemToken
    {
        internal MenuItemToken() { }
        internal int StartCode { get; set; }
        internal ushort EndOffset { get; set; }
        internal global::Mivoza.Pdf.Render.NetStandard.ReferenceInfo MappingType { get; set; }
        internal ushort StartOutput { get; set; }
        internal static dynamic CompareByStartCode { get; set; }
        internal int EndCode { get; set; }
        internal MenuItemToken(ushort p0, ushort p1, global::Mivoza.Pdf.Render.NetStandard.ReferenceInfo p2, ushort p3) { }
    }
}
