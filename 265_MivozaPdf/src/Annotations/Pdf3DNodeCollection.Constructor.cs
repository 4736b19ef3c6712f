// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Annotations
{
    partial class Pdf3DNodeCollection
    {
        internal Pdf3DNodeCollection(global::Mivoza.Pdf.Core.Cos.PdfCosDictionary p0) { }
    }
}
