// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class DomainProvider
    {
        internal global::System.Collections.Generic.IEnumerable<global::Mivoza.Pdf.Content.PdfTextGlyph> IncreaseControl(byte[] p0) { throw new global::System.NotSupportedException("DomainProvider.IncreaseControl is not available in this build."); }
    }
}
