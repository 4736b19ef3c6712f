// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Core.Security
{
    partial class PdfAesSecurityHandler
    {
        internal void SetupAesEncryptionKey(bool p0, byte[] p1, byte[] p2, byte[] p3, byte[] p4, byte[] p5) { throw new global::System.NotSupportedException("PdfAesSecurityHandler.SetupAesEncryptionKey is not available in this build."); }
        internal global::Mivoza.Pdf.NETStandard.ServerProvider securityCache { get; set; }
        internal long FreeSolution { get; set; }
        internal dynamic InsertCondition { get; set; }
    }
}
