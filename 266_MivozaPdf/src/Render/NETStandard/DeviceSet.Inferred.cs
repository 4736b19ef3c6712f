// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NETStandard
{
    partial class DeviceSet
    {
        internal DeviceSet() { }
        internal DeviceSet(ushort p0, ushort p1, global::Mivoza.Pdf.Render.NETStandard.ActivatorInfo p2, ushort p3) { }
        internal int DeleteBuilder { get; set; }
        internal ushort DisconnectOutline { get; set; }
        internal global::Mivoza.Pdf.Render.NETStandard.ActivatorInfo DeployDatabase { get; set; }
        internal ushort EnableBookmark { get; set; }
        internal static dynamic DisconnectDomain { get; set; }
        internal int SortGroup { get; set; }
    }
}
