// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NETStandard
{
    partial class DeploymentFactory
    {
        internal ushort previousValues { get; set; }
        internal dynamic addressPosition { get; set; }
        internal dynamic activeWrapper { get; set; }
        internal ushort[] activeSyncObject { get; set; }
        internal ushort DeleteBuilder(ushort p0) { throw new global::System.NotSupportedException("DeploymentFactory.DeleteBuilder is not available in this build."); }
    }
}
