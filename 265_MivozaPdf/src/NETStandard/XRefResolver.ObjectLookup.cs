// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class XRefResolver
    {
        internal global::Mivoza.Pdf.Core.Cos.PdfCosObject GetObject(int p0) { throw new global::System.NotSupportedException("XRefResolver.GetObject is not available in this build."); }
    }
}
