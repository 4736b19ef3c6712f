/*
 * Delegate type over a path, a graphics state and a text-path flag, with no fill mode.
 */
using Mivoza.Pdf.Rendering;
using Mivoza.Pdf.Rendering.Core;

namespace Mivoza.Pdf.Render.NetStandard
{
	internal delegate void SolutionSettings(GraphicPath path, PdfRenderingGraphicsState gs, bool isTextPath);
}
