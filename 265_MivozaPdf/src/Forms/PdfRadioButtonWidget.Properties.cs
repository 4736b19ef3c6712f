// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Forms
{
    partial class PdfRadioButtonWidget
    {
        internal bool Checked { get; set; }
        internal object ExportValue { get; set; }
        internal global::Mivoza.Pdf.Annotations.PdfAnnotationAppearance CheckedStateNormalAppearance { get; set; }
        internal global::Mivoza.Pdf.Annotations.PdfAnnotationAppearance UncheckedStateNormalAppearance { get; set; }
        internal global::Mivoza.Pdf.Forms.PdfCheckStyle CheckStyle { get; set; }
    }
}
