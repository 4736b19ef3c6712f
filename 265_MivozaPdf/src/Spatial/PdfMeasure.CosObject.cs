// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Spatial
{
    partial class PdfMeasure
    {
        internal static global::Mivoza.Pdf.Spatial.PdfMeasure Create(global::Mivoza.Pdf.Core.Cos.PdfCosDictionary p0) { throw new global::System.NotSupportedException("PdfMeasure.Create is not available in this build."); }
        internal global::Mivoza.Pdf.Core.Cos.PdfCosObject CosDictionary { get; set; }
        internal global::Mivoza.Pdf.Core.Cos.PdfCosObject EnableBookmark { get; set; }
    }
}
