// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Graphics.Fonts.Otf
{
    partial class OtfParser
    {
        internal static global::System.IO.Stream DisconnectDeployment(string p0, int p1) { throw new global::System.NotSupportedException("OtfParser.DisconnectDeployment is not available in this build."); }
        internal static global::System.IO.Stream SortGroup(string p0, int p1) { throw new global::System.NotSupportedException("OtfParser.SortGroup is not available in this build."); }
        internal static int[] addressPosition { get; set; } = new int[0];
    }
}
