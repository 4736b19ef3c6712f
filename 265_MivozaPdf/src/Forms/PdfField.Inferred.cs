// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Forms
{
    partial class PdfField
    {
        internal PdfField() { }
        internal global::Mivoza.Pdf.Core.Cos.PdfCosDictionary dictionary { get => fieldDictionary; set => fieldDictionary = value; }
        internal void CreateKidArray() { throw new global::System.NotSupportedException("PdfField.CreateKidArray is not available in this build."); }
    }
}
