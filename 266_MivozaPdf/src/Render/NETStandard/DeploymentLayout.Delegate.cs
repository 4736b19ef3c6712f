/*
 * Delegate type receiving a graphic image together with the current rendering graphics state.
 */
using Mivoza.Pdf.Rendering;
using Mivoza.Pdf.Rendering.Core;

namespace Mivoza.Pdf.Render.NetStandard
{
	internal delegate void DeploymentLayout(GraphicImage img, PdfRenderingGraphicsState gs);
}
