// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Transforms
{
    partial class PdfPageTransformer
    {
        internal void ApplyTransform(global::Mivoza.Pdf.NETStandard.PluginConverter p0) { throw new global::System.NotSupportedException("PdfPageTransformer.ApplyTransform is not available in this build."); }
    }
}
