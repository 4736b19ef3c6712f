// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Imaging
{
    partial class PdfImageDecoder
    {
        internal static global::Mivoza.Pdf.Content.PdfVisualImage AllocatePath(global::Mivoza.Pdf.Core.Cos.PdfCosStream p0) => Decode(p0);
        internal static global::Mivoza.Pdf.Content.PdfVisualImage DecodeImage(global::Mivoza.Pdf.Core.Cos.PdfCosStream p0) => Decode(p0);
        internal static global::Mivoza.Pdf.Content.PdfVisualImage GenerateContext(global::Mivoza.Pdf.Core.Cos.PdfCosStream p0) => Decode(p0);
    }
}
