// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Graphics.Fonts.Otf
{
    partial class OtfStreamParser
    {
        internal OtfStreamParser(dynamic p0, int p1, dynamic p2) { }
        internal OtfStreamParser(global::System.IO.Stream p0) { }
        internal global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfFont LoadFont() { throw new global::System.NotSupportedException("OtfStreamParser.LoadFont is not available in this build."); }
        internal global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfFont DeleteBuilder(global::Mivoza.Pdf.NETStandard.ViewLoader p0, bool p1) { throw new global::System.NotSupportedException("OtfStreamParser.DeleteBuilder is not available in this build."); }
    }
}
