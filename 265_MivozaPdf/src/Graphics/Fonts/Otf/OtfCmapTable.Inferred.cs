// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Graphics.Fonts.Otf
{
    partial class OtfCmapTable
    {
        internal static int ShowStub(global::System.IO.Stream p0, ref bool p1) { throw new global::System.NotSupportedException("OtfCmapTable.ShowStub is not available in this build."); }
    }
}
