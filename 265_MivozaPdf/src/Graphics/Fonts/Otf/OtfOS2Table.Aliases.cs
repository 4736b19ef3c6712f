// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Graphics.Fonts.Otf
{
    partial class OtfOS2Table
    {
        /// <summary>Reads a byte array (the PANOSE classification and the vendor id).</summary>
        internal static void NavigateProcess(global::System.IO.Stream p0, byte[] p1, ref bool p2) => ReadBytes(p0, p1, ref p2);
    }
}
