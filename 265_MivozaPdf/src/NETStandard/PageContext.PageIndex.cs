// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class PageContext
    {
        internal long GetPageIndex(long p0) { throw new global::System.NotSupportedException("PageContext.GetPageIndex is not available in this build."); }
    }
}
