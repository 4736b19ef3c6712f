// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NETStandard
{
    partial class ToolboxType
    {
        internal ToolboxType(int p0, int p1, int p2) { }
        internal int EnableBookmark { get; set; }
        internal static global::Mivoza.Pdf.Render.NETStandard.ToolboxType DisconnectDomain(global::Mivoza.Pdf.Render.NETStandard.ToolboxType p0) { throw new global::System.NotSupportedException("ToolboxType.DisconnectDomain is not available in this build."); }
    }
}
