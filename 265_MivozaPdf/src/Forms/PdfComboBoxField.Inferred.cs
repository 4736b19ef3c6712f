// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Forms
{
    partial class PdfComboBoxField
    {
        internal int SelectedIndex { get; set; }
        internal dynamic SelectedItem { get; set; }
        internal PdfComboBoxField(string p0, global::Mivoza.Pdf.Core.Cos.PdfCosDictionary p1, bool p2) { }
    }
}
