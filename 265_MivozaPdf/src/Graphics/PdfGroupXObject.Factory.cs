// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Graphics
{
    partial class PdfGroupXObject
    {
        internal static global::Mivoza.Pdf.Graphics.PdfGroupXObject ListStore(global::Mivoza.Pdf.Core.Cos.PdfCosDictionary p0) { throw new global::System.NotSupportedException("PdfGroupXObject.ListStore is not available in this build."); }
    }
}
