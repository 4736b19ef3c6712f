// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Annotations
{
    partial class PdfRichMediaAsset
    {
        internal dynamic SortCommand { get; set; }
        internal PdfRichMediaAsset(string p0, dynamic p1) { }
        internal string AssetName { get; set; }
    }
}
