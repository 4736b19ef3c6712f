// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Annotations
{
    partial class PdfRichMediaActivation
    {
        internal PdfRichMediaActivation() { }
        internal global::Mivoza.Pdf.Annotations.PdfRichMediaActivationCondition ActivationCondition { get; set; }
        internal PdfRichMediaActivation(global::Mivoza.Pdf.Core.Cos.PdfCosDictionary p0) { }
        internal global::Mivoza.Pdf.Core.Cos.PdfCosObject BatchBuildIcon { get; set; }
    }
}
