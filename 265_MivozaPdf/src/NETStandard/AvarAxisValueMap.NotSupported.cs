// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NetStandard
{
    partial class AvarAxisValueMap
    {
        internal static double TestConfig(global::System.IO.Stream p0, ref bool p1) { throw new global::System.NotSupportedException("AvarAxisValueMap.TestConfig is not available in this build."); }
    }
}
