// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Core
{
    partial class PdfFile
    {
        internal global::Mivoza.Pdf.Core.Cos.PdfCosDictionaryContainer Info { get => info; set => info = value; }
    }
}
