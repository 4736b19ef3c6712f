// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NETStandard
{
    partial class AssistantToken
    {
        internal static double[] SortCommand(global::Mivoza.Pdf.Core.Cos.PdfCosArray p0) { throw new global::System.NotSupportedException("AssistantToken.SortCommand is not available in this build."); }
    }
}
