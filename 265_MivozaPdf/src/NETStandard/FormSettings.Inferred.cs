// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class FormSettings
    {
        internal FormSettings(bool p0, byte[] p1, byte[] p2) { }
        internal byte[] ExtractProcess(byte[] p0) { throw new global::System.NotSupportedException("FormSettings.ExtractProcess is not available in this build."); }
        internal byte[] SortCommand(byte[] p0, int p1, int p2) { throw new global::System.NotSupportedException("FormSettings.SortCommand is not available in this build."); }
        internal byte[] BatchBuildIcon() { throw new global::System.NotSupportedException("FormSettings.BatchBuildIcon is not available in this build."); }
    }
}
