// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Forms
{
    partial class PdfCheckWidget
    {
        internal PdfCheckWidget() { }
        internal string ExportValue { get; set; }
        internal PdfCheckWidget(global::Mivoza.Pdf.Core.Cos.PdfCosDictionary p0) : base(p0) { }
    }
}
namespace Mivoza.Pdf.Forms
{
    partial class PdfCheckWidget
    {
        internal bool Checked { get; set; }
        internal global::Mivoza.Pdf.Annotations.PdfAnnotationAppearance CheckedStateNormalAppearance { get; set; }
        internal global::Mivoza.Pdf.Annotations.PdfAnnotationAppearance UncheckedStateNormalAppearance { get; set; }
    }
}
