// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NetStandard
{
    partial class VectorAttribute
    {
        internal int ByteCount { get; set; }
        internal int Low { get; set; }
        internal int High { get; set; }
        internal VectorAttribute(dynamic p0, dynamic p1, dynamic p2) { }
    }
}
