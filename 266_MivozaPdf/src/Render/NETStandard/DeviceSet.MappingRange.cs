// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
// A mapping range of a CMap: codes DeleteBuilder .. DeleteBuilder + DisconnectOutline (SortGroup)
// map, by the kind DeployDatabase, to EnableBookmark onwards (or to the lookup cache there).
#pragma warning disable
namespace Mivoza.Pdf.Render.NETStandard
{
    partial class DeviceSet
    {
        internal DeviceSet() { }
        internal DeviceSet(ushort p0, ushort p1, global::Mivoza.Pdf.Render.NETStandard.ActivatorInfo p2, ushort p3)
        {
            DeleteBuilder = p0;
            DisconnectOutline = p1;
            DeployDatabase = p2;
            EnableBookmark = p3;
        }
        internal int DeleteBuilder { get; set; }
        internal ushort DisconnectOutline { get; set; }
        internal global::Mivoza.Pdf.Render.NETStandard.ActivatorInfo DeployDatabase { get; set; }
        internal ushort EnableBookmark { get; set; }
        /// <summary>Orders ranges by their first code.</summary>
        internal static global::System.Comparison<DeviceSet> DisconnectDomain { get; } = (a, b) => a.DeleteBuilder.CompareTo(b.DeleteBuilder);
        /// <summary>The last code of the range.</summary>
        internal int SortGroup => DeleteBuilder + DisconnectOutline;
    }
}
