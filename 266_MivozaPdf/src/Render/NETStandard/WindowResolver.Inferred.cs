// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NETStandard
{
    partial class WindowResolver
    {
        internal void LoadCondition(string p0) { throw new global::System.NotSupportedException("WindowResolver.LoadCondition is not available in this build."); }
    }
}
namespace Mivoza.Pdf.Render.NETStandard
{
    partial class WindowResolver
    {
        internal global::Mivoza.Pdf.Render.NETStandard.SymbolStream BuildToolbox { get; set; }
    }
}
