/*
 * Delegate type receiving only a rendering graphics state and returning void.
 */
using Mivoza.Pdf.Rendering;

namespace Mivoza.Pdf.Render.NetStandard
{
	internal delegate void ProjectSite(PdfRenderingGraphicsState gs);
}
