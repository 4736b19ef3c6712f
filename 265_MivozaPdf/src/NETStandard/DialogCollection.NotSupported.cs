// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class DialogCollection
    {
        internal static byte ShowStub(global::System.IO.Stream p0, ref bool p1) { throw new global::System.NotSupportedException("DialogCollection.ShowStub is not available in this build."); }
    }
}
