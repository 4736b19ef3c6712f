/*
 * Delegate type: destination surface with x and y, source surface, ints u, v, fa, fb, w and alpha,
 * color bytes with offset, and isHorizontal.
 */
using Mivoza.Pdf.Rendering.RenderingSurfaces;

namespace Mivoza.Pdf.Render.NetStandard
{
	internal delegate void VectorEventArgs(PdfRenderingSurface dst, int dstX, int dstY, PdfRenderingSurface src, int u, int v, int fa, int fb, int w, int alpha, byte[] color, int colorOffset, bool isHorizontal);
}
