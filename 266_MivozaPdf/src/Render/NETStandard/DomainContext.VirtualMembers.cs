// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NETStandard
{
    partial class DomainContext
    {
        protected virtual global::Mivoza.Pdf.Rendering.Core.Fonts.GlyphDefinition BuildGlyph(int p0) { throw new global::System.NotSupportedException("DomainContext.BuildGlyph is not available in this build."); }
        internal virtual global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfEncodingRecordTable[] EncodingRecords { get { throw new global::System.NotSupportedException(); } }
    }
}
