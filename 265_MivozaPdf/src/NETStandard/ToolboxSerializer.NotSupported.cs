// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NetStandard
{
    partial class ToolboxSerializer
    {
        internal global::Mivoza.Pdf.Core.PdfBlockStream DisposeIcon() { throw new global::System.NotSupportedException("ToolboxSerializer.DisposeIcon is not available in this build."); }
    }
}
