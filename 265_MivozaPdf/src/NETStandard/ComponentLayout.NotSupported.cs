// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class ComponentLayout
    {
        internal static global::Mivoza.Pdf.NETStandard.DriveEditor SelectNode(global::System.IO.Stream p0, global::Mivoza.Pdf.NETStandard.ToolboxQueue p1) { throw new global::System.NotSupportedException("ComponentLayout.SelectNode is not available in this build."); }
    }
}
