// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class SolutionEditor
    {
        internal global::Mivoza.Pdf.Core.PdfBlockStream HidePackage() { throw new global::System.NotSupportedException("SolutionEditor.HidePackage is not available in this build."); }
    }
}
