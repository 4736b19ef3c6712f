// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class ComponentConverter
    {
        internal static void NavigateProcess(global::System.IO.Stream p0, byte[] p1, ref bool p2) { throw new global::System.NotSupportedException("ComponentConverter.NavigateProcess is not available in this build."); }
    }
}
