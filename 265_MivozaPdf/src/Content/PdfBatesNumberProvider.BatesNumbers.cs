// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Content
{
    partial class PdfBatesNumberProvider
    {
        internal string DeleteBuilder() { throw new global::System.NotSupportedException("PdfBatesNumberProvider.DeleteBuilder is not available in this build."); }
        internal string DisconnectOutline(int p0) { throw new global::System.NotSupportedException("PdfBatesNumberProvider.DisconnectOutline is not available in this build."); }
    }
}
