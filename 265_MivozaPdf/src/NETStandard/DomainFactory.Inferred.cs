// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NetStandard
{
    partial class DomainFactory
    {
        internal dynamic DisableMenuItem { get; set; }
        internal object DeployRegistry(global::Mivoza.Pdf.Core.Cos.PdfCosIndirectReference p0, dynamic p1, bool p2, string p3) { throw new global::System.NotSupportedException("DomainFactory.DeployRegistry is not available in this build."); }
        internal dynamic DisableDeployment { get; set; }
    }
}
