// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
// A mapping range of a CMap: codes StartCode .. StartCode + EndOffset (EndCode)
// map, by the kind MappingType, to StartOutput onwards (or to the lookup cache there).
#pragma warning disable
namespace Mivoza.Pdf.Render.NETStandard
{
    partial class DeviceSet
    {
        internal DeviceSet() { }
        internal DeviceSet(ushort p0, ushort p1, global::Mivoza.Pdf.Render.NETStandard.ActivatorInfo p2, ushort p3)
        {
            StartCode = p0;
            EndOffset = p1;
            MappingType = p2;
            StartOutput = p3;
        }
        internal int StartCode { get; set; }
        internal ushort EndOffset { get; set; }
        internal global::Mivoza.Pdf.Render.NETStandard.ActivatorInfo MappingType { get; set; }
        internal ushort StartOutput { get; set; }
        /// <summary>Orders ranges by their first code.</summary>
        internal static global::System.Comparison<DeviceSet> CompareByStartCode { get; } = (a, b) => a.StartCode.CompareTo(b.StartCode);
        /// <summary>The last code of the range.</summary>
        internal int EndCode => StartCode + EndOffset;
    }
}
