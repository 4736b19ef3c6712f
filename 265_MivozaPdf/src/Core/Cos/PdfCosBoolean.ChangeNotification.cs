// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Core.Cos
{
    partial class PdfCosBoolean
    {
        internal void NotifyChanged() { throw new global::System.NotSupportedException("PdfCosBoolean.NotifyChanged is not available in this build."); }
    }
}
