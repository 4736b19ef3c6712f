// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class DriveManager
    {
        internal static void SearchDialog(global::System.IO.Stream p0, uint[] p1, ref bool p2) { throw new global::System.NotSupportedException("DriveManager.SearchDialog is not available in this build."); }
    }
}
