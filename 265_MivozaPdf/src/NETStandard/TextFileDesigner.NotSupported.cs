// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class TextFileDesigner
    {
        internal static double UnregisterBookmark(global::System.IO.Stream p0, ref bool p1) { throw new global::System.NotSupportedException("TextFileDesigner.UnregisterBookmark is not available in this build."); }
    }
}
