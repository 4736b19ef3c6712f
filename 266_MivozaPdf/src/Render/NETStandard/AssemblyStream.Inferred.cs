// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NetStandard
{
    partial class AssemblyStream
    {
        internal void HideImage(global::Mivoza.Pdf.Core.Cos.PdfCosName p0) { throw new global::System.NotSupportedException("AssemblyStream.HideImage is not available in this build."); }
        internal void ResolveClient(global::Mivoza.Pdf.Core.Cos.PdfCosName p0) { throw new global::System.NotSupportedException("AssemblyStream.ResolveClient is not available in this build."); }
    }
}
