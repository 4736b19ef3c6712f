// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class DiskOptions
    {
        internal global::System.IO.Stream DeployDatabase { get; set; }
        internal uint DisconnectOutline() { throw new global::System.NotSupportedException("DiskOptions.DisconnectOutline is not available in this build."); }
        internal uint ExtractProcess() { throw new global::System.NotSupportedException("DiskOptions.ExtractProcess is not available in this build."); }
    }
}
