// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Graphics.FormattedContent
{
    partial class PdfFormattedBlock
    {
        internal byte RemoveFunction { get; set; }
        internal byte ClearQueue { get; set; }
        internal bool CloneDevice(global::Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedBlock p0) { throw new global::System.NotSupportedException("PdfFormattedBlock.CloneDevice is not available in this build."); }
        internal void QuoteOutline(global::Mivoza.Pdf.Graphics.FormattedContent.PdfFormattedBlock p0) { throw new global::System.NotSupportedException("PdfFormattedBlock.QuoteOutline is not available in this build."); }
    }
}
