// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Graphics
{
    partial class PdfMatrix
    {
        internal double CloneAssistant() { throw new global::System.NotSupportedException("PdfMatrix.CloneAssistant is not available in this build."); }
        internal double DeployDatabase() { throw new global::System.NotSupportedException("PdfMatrix.DeployDatabase is not available in this build."); }
    }
}
