// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Forms
{
    partial class PdfRadioButtonField
    {
        internal void _Initialize(string p0) { throw new global::System.NotSupportedException("PdfRadioButtonField._Initialize is not available in this build."); }
        internal global::Mivoza.Pdf.Core.Cos.PdfCosDictionary Dictionary { get; set; }
        internal global::Mivoza.Pdf.Core.Cos.PdfCosIndirectReference IndirectReference { get; set; }
        internal void _ExtractInternalAssets() { throw new global::System.NotSupportedException("PdfRadioButtonField._ExtractInternalAssets is not available in this build."); }
        internal int _Flags { get; set; }
    }
}
