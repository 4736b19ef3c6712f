// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NetStandard
{
    partial class StateUserData
    {
        internal global::Mivoza.Pdf.Rendering.RenderingSurfaces.SingleChannelRenderingSurface ClipSurface { get; set; }
        internal global::Mivoza.Pdf.Rendering.Core.BoundingBox SavedBBox { get; set; }
        internal global::Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRenderingSurface UserSurface { get; set; }
        internal int ClipState { get; set; }
    }
}
