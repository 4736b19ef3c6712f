// Missing from the shipped part: written for the build from its callers.
namespace Mivoza.Pdf.Forms
{
    public partial class PdfComboBoxField : global::Mivoza.Pdf.Forms.PdfField
    {
    }
}
