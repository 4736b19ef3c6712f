// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Annotations
{
    partial class PdfAnnotation
    {
        internal void CreateAppearance(bool p0) { throw new global::System.NotSupportedException("PdfAnnotation.CreateAppearance is not available in this build."); }
    }
}
