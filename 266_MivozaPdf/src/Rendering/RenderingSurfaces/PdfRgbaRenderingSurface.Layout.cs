// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Rendering.RenderingSurfaces
{
    partial class PdfRgbaRenderingSurface<T>
    {
        internal bool m_hasAlphaChannel { get; set; }
        internal dynamic m_baseSurface { get; set; }
        internal dynamic m_type { get; set; }
        internal dynamic m_pixelSize { get; set; }
        internal int m_width { get; set; }
        internal int m_height { get; set; }
    }
}
