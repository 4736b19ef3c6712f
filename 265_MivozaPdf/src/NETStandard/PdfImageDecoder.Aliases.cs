// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class PdfImageDecoder
    {
        internal static global::Mivoza.Pdf.Content.PdfVisualImage AllocatePath(global::Mivoza.Pdf.Core.Cos.PdfCosStream p0) => global::Mivoza.Pdf.Imaging.PdfImageDecoder.Decode(p0);
    }
}
