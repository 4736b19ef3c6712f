// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class MenuItemResolver
    {
        internal MenuItemResolver(string p0) { }
        internal global::Mivoza.Pdf.NETStandard.ActivityStream SortCommand(global::System.IO.Stream p0) { throw new global::System.NotSupportedException("MenuItemResolver.SortCommand is not available in this build."); }
    }
}
