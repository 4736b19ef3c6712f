// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Core.Filters
{
    partial class CcittEncoder
    {
        internal CcittEncoder(int p0, int p1, dynamic p2, bool p3) { }
        internal global::Mivoza.Pdf.Core.PdfStream Encode() { throw new global::System.NotSupportedException("CcittEncoder.Encode is not available in this build."); }
    }
}
