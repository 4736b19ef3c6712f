// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class LineProvider
    {
        internal global::Mivoza.Pdf.NETStandard.ActivatorResolver SortCommand(byte[] p0, global::Mivoza.Pdf.Graphics.PdfQrBarcodeErrorCorrectionLevel p1, int p2, int p3, int p4, int p5) { throw new global::System.NotSupportedException("LineProvider.SortCommand is not available in this build."); }
        internal global::Mivoza.Pdf.NETStandard.ActivatorResolver SortCommand(string p0, global::Mivoza.Pdf.Graphics.PdfQrBarcodeErrorCorrectionLevel p1, global::Mivoza.Pdf.Graphics.PdfQrBarcodeCharacterSet p2, int p3, int p4, int p5, int p6) { throw new global::System.NotSupportedException("LineProvider.SortCommand is not available in this build."); }
    }
}
