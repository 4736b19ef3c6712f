// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Graphics
{
    partial class PdfIccColorSpace
    {
        public PdfIccColorSpace() : this(new global::Mivoza.Pdf.Core.Cos.PdfCosArray()) { }
        internal byte[] IccProfile { get; set; }
    }
}
