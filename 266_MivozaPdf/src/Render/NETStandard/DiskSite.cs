/*
 * Delegate type taking a shading and a graphics state; the alias makes GraphicShading resolve to
 * the Core type.
 */
using GraphicShading = Mivoza.Pdf.Rendering.Core.GraphicShading;
using Mivoza.Pdf.Rendering;
using Mivoza.Pdf.Rendering.Core;

namespace Mivoza.Pdf.Render.NetStandard
{
	internal delegate void DiskSite(GraphicShading sh, PdfRenderingGraphicsState gs);
}
