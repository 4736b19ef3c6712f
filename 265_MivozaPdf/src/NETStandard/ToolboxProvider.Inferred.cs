// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class ToolboxProvider
    {
        internal ToolboxProvider() { }
        internal ToolboxProvider(global::Mivoza.Pdf.NETStandard.ToolboxProvider p0) { }
        internal dynamic ExtractProcess(string p0) { throw new global::System.NotSupportedException("ToolboxProvider.ExtractProcess is not available in this build."); }
    }
}
