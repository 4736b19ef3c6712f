// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class DriveConverter
    {
        internal void BatchBuildIcon(global::System.IO.Stream p0) { throw new global::System.NotSupportedException("DriveConverter.BatchBuildIcon is not available in this build."); }
        internal void BatchBuildIcon(dynamic p0, dynamic p1, bool p2, bool p3) { throw new global::System.NotSupportedException("DriveConverter.BatchBuildIcon is not available in this build."); }
        internal dynamic SortCommand { get; set; }
    }
}
