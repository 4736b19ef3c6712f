// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Graphics.Fonts.Otf
{
    partial class OtfFont
    {
        internal global::Mivoza.Pdf.Core.Cos.PdfCosObject BuildView() { throw new global::System.NotSupportedException("OtfFont.BuildView is not available in this build."); }
        internal bool CloneDevice { get; set; }
        internal global::Mivoza.Pdf.Core.PdfBlockStream OpenDirectory(global::Mivoza.Pdf.Core.PdfBlockStream p0) { throw new global::System.NotSupportedException("OtfFont.OpenDirectory is not available in this build."); }
        internal bool ChangeBookmark { get; set; }
        /// <summary>The bytes of every table as the font file holds them, by tag; ViewList writes the embedded font program from them.</summary>
        internal global::System.Collections.Generic.Dictionary<int, byte[]> RawTables { get; } = new global::System.Collections.Generic.Dictionary<int, byte[]>();
    }
}
