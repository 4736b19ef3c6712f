// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class PaneInvoker
    {
        internal static dynamic EnableBookmark(global::System.IO.Stream p0) { throw new global::System.NotSupportedException("PaneInvoker.EnableBookmark is not available in this build."); }
        internal global::System.Collections.Generic.List<dynamic> SortGroup { get; set; }
    }
}
