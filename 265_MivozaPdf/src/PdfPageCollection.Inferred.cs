// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf
{
    partial class PdfPageCollection
    {
        internal int BatchBuildIcon(global::Mivoza.Pdf.Core.Cos.PdfCosDictionary p0) { throw new global::System.NotSupportedException("PdfPageCollection.BatchBuildIcon is not available in this build."); }
    }
}
