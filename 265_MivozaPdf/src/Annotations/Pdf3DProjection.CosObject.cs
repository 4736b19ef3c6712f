// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Annotations
{
    partial class Pdf3DProjection
    {
        internal Pdf3DProjection(global::Mivoza.Pdf.Core.Cos.PdfCosDictionary p0) { }
        internal global::Mivoza.Pdf.Core.Cos.PdfCosObject SortCommand { get; set; }
    }
}
