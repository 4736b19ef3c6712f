// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class ConnectionLayout
    {
        internal ConnectionLayout(global::System.IO.Stream p0) { }
        internal int ExtractProcess() { throw new global::System.NotSupportedException("ConnectionLayout.ExtractProcess is not available in this build."); }
        internal int SortGroup() { throw new global::System.NotSupportedException("ConnectionLayout.SortGroup is not available in this build."); }
    }
}
