// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Transforms
{
    partial class PdfConvertToCmykTransform
    {
        internal global::Mivoza.Pdf.PdfContentStreamContainer Context { get; set; }
        internal byte[] workBuffer { get; set; }
    }
}
