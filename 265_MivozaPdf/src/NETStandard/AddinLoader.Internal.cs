// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class AddinLoader
    {
        internal AddinLoader(global::System.IO.Stream p0) { }
        internal int DeleteBuilder() { throw new global::System.NotSupportedException("AddinLoader.DeleteBuilder is not available in this build."); }
        internal int SortGroup() { throw new global::System.NotSupportedException("AddinLoader.SortGroup is not available in this build."); }
    }
}
