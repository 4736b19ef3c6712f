// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Rendering.RenderingSurfaces
{
    partial class PdfRgbRenderingSurface
    {
        internal bool m_hasAlphaChannel { get; set; }
        internal int m_width { get; set; }
        internal int m_height { get; set; }
        internal byte[] m_bitmap { get => bitmap; set => bitmap = value; }
        internal int m_pixelSize { get; set; }
        internal global::Mivoza.Pdf.Graphics.PdfRgbColorSpace m_colorSpace { get; set; }
        internal global::Mivoza.Pdf.Rendering.RenderingSurfaces.PdfRenderingSurfaceType m_type { get; set; }
        internal global::Mivoza.Pdf.Render.NETStandard.PluginCollection m_plugins { get; set; }
        internal dynamic childWindow { get; set; }
        internal dynamic lineDisposed { get; set; }
    }
}
