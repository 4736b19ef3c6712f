// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf
{
    partial class PdfXmpMetadata
    {
        internal global::Mivoza.Pdf.Core.Cos.PdfCosObject OpenMemory { get; set; }
        internal PdfXmpMetadata(global::Mivoza.Pdf.Core.Cos.PdfCosStream p0) { }
        public PdfXmpMetadata() { }
        internal void ResolveOptions(global::Mivoza.Pdf.PdfDocumentInformation p0) { throw new global::System.NotSupportedException("PdfXmpMetadata.ResolveOptions is not available in this build."); }
        internal bool RemovePlugin { get; set; }
        internal string ConnectDatabase { get; set; }
        internal string NavigateWindow { get; set; }
    }
}
