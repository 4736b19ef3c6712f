// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Rendering.RenderingSurfaces
{
    partial class PdfArgbStripRenderingSurface<T>
    {
        internal dynamic m_colorHandler { get; set; }
        internal global::Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRenderingSurfaceType m_type { get; set; }
        internal int m_colorDepth { get; set; }
        internal bool m_hasAlphaChannel { get; set; }
        internal int m_pixelSize { get; set; }
        internal int m_height { get; set; }
        internal int m_width { get; set; }
        internal int childWindow { get; set; }
    }
}
