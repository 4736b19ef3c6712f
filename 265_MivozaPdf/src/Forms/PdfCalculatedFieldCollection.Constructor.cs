// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Forms
{
    partial class PdfCalculatedFieldCollection
    {
        internal PdfCalculatedFieldCollection(global::Mivoza.Pdf.Forms.PdfForm p0) { }
    }
}
