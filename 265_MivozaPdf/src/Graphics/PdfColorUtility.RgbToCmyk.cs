// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Graphics
{
    partial class PdfColorUtility
    {
        internal static void RgbToCmyk(double p0, double p1, double p2, out double p3, out double p4, out double p5, out double p6) { p3 = default; p4 = default; p5 = default; p6 = default; throw new global::System.NotSupportedException("PdfColorUtility.RgbToCmyk is not available in this build."); }
    }
}
