// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Core.Cos
{
    partial class PdfNumberTree
    {
        internal global::Mivoza.Pdf.Core.Cos.PdfCosObject FindAssociatedObject(int p0) { throw new global::System.NotSupportedException("PdfNumberTree.FindAssociatedObject is not available in this build."); }
    }
}
