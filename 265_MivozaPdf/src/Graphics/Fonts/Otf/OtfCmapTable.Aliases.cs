// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Graphics.Fonts.Otf
{
    partial class OtfCmapTable
    {
        /// <summary>Reads one glyph index of a format 0 (byte encoding) subtable.</summary>
        internal static int ShowStub(global::System.IO.Stream p0, ref bool p1) => ReadUInt8(p0, ref p1);
    }
}
