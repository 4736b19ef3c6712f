// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NetStandard
{
    partial class DomainFactory
    {
        internal dynamic DisableMenuItem { get; set; }
        internal global::Mivoza.Pdf.Core.Cos.PdfCosObject DeployRegistry(global::Mivoza.Pdf.Core.Cos.PdfCosIndirectReference reference, global::Mivoza.Pdf.Core.Security.PdfSecurityHandler handler, bool loadStreams, string typeHint) => SearchOptions(reference, handler, loadStreams, typeHint);
        internal dynamic DisableDeployment { get; set; }
    }
}
