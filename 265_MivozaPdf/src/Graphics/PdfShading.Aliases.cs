// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Graphics
{
    partial class PdfShading
    {
        internal static global::Mivoza.Pdf.Graphics.PdfShading CloneAssistant(global::Mivoza.Pdf.Core.Cos.PdfCosDictionaryContainer p0) => FromDictionary(p0);
    }
}
