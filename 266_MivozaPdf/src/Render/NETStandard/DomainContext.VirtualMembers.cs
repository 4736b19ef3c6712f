// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NETStandard
{
    partial class DomainContext
    {
        protected virtual global::Mivoza.Pdf.Rendering.Core.Fonts.GlyphDefinition FreeDialog(int p0) { throw new global::System.NotSupportedException("DomainContext.FreeDialog is not available in this build."); }
        internal virtual global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfEncodingRecordTable[] ChangeStub { get { throw new global::System.NotSupportedException(); } }
    }
}
