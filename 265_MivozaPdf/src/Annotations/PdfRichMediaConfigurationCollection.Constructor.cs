// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Annotations
{
    partial class PdfRichMediaConfigurationCollection
    {
        internal PdfRichMediaConfigurationCollection(global::Mivoza.Pdf.Annotations.PdfRichMediaContent p0, global::Mivoza.Pdf.Annotations.PdfRichMediaAssetCollection p1) { }
    }
}
