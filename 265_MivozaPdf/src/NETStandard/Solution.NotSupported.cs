// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class Solution
    {
        internal static global::Mivoza.Pdf.NETStandard.Solution SelectNode(global::System.IO.Stream p0, int p1) { throw new global::System.NotSupportedException("Solution.SelectNode is not available in this build."); }
    }
}
