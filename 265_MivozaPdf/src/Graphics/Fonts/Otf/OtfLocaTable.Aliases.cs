// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Graphics.Fonts.Otf
{
    partial class OtfLocaTable
    {
        /// <summary>Reads the long (32-bit) offsets.</summary>
        internal static void SearchDialog(global::System.IO.Stream p0, uint[] p1, ref bool p2) => ReadUInt32Array(p0, p1, ref p2);
    }
}
