// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Forms
{
    partial class PdfField
    {
        internal PdfField() { }
        internal global::Mivoza.Pdf.Core.Cos.PdfCosDictionary dictionary { get => fieldDictionary; set => fieldDictionary = value; }
        /// <summary>Gives the field dictionary a /Kids array for its widgets when it has none.</summary>
        internal void CreateKidArray()
        {
            if (!(fieldDictionary[global::Mivoza.Pdf.Core.PdfNames.Kids] is global::Mivoza.Pdf.Core.Cos.PdfCosArray))
                fieldDictionary[global::Mivoza.Pdf.Core.PdfNames.Kids] = new global::Mivoza.Pdf.Core.Cos.PdfCosArray();
        }
    }
}
