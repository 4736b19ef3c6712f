// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NetStandard
{
    partial class AssemblyStream
    {
        internal void HideImage(global::Mivoza.Pdf.Core.Cos.PdfCosName name) => global::Mivoza.Pdf.Render.NETStandard.ColorSpaceSelection.Select(graphicsState.Peek(), name, Context, true);
        internal void ResolveClient(global::Mivoza.Pdf.Core.Cos.PdfCosName name) => global::Mivoza.Pdf.Render.NETStandard.ColorSpaceSelection.Select(graphicsState.Peek(), name, Context, false);
    }
}
