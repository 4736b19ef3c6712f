// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class ActivitySettings
    {
        internal ActivitySettings(global::Mivoza.Pdf.NETStandard.StoreStream p0) { }
        internal void DeployDatabase() { throw new global::System.NotSupportedException("ActivitySettings.DeployDatabase is not available in this build."); }
        internal bool addressPosition { get; set; }
        internal int DisconnectOutline { get; set; }
    }
}
