// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NetStandard
{
    partial class PluginOptions
    {
        /// <summary>Fills the rasterized path through the renderer (alternate pipeline; not available in this build).</summary>
        internal void SortCommand(dynamic rasterizer, dynamic scanline, dynamic renderer, bool aliased) { throw new global::System.NotSupportedException("PluginOptions.SortCommand is not available in this build."); }
        internal PluginOptions() : this((global::Mivoza.Pdf.Rendering.RenderingSurfaces.PdfBgraByteRenderingSurface)null) { }
        internal int length { get; set; }
        internal int lastPosition { get; set; }
    }
}
namespace Mivoza.Pdf.Render.NetStandard
{
    partial class PluginOptions
    {
        internal void BatchBuildIcon(global::Mivoza.Pdf.Render.NETStandard.BitmapConverter p0, global::Mivoza.Pdf.Render.NetStandard.Scanline p1, global::Mivoza.Pdf.Render.NETStandard.EmulatorEventArgs p2, global::Mivoza.Pdf.Render.NETStandard.ConnectionContext p3) { throw new global::System.NotSupportedException("PluginOptions.BatchBuildIcon is not available in this build."); }
    }
}
