// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
// A codespace range of a CMap: codes of ByteCount bytes from Low to High.
#pragma warning disable
namespace Mivoza.Pdf.Render.NETStandard
{
    partial class PluginContext
    {
        internal PluginContext(int p0, int p1, int p2)
        {
            ByteCount = p0;
            Low = p1;
            High = p2;
        }
        internal int ByteCount { get; set; }
        internal int Low { get; set; }
        internal int High { get; set; }
    }
}
